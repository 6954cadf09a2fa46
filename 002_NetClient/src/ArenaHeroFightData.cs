public class ArenaHeroFightData
{
}
