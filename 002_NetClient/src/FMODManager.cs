public class FMODManager
{
}
