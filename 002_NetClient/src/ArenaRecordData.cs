public class ArenaRecordData
{
}
