public class BossInvadeBattleWin : UIBaseWindow
{
}
