/// <summary>
/// The summoning NPC of the hero hall, shown beside LuckDrawWin (and HeroSoulBoxWin) while the
/// player chooses a draw: those windows open it when they open and close it when they close, and
/// the draw scene closes it while a draw is shown. Its prefab holds the NPC; the window has no
/// controls of its own.
/// </summary>
public class LuckDrawResourceWin : UIBaseWindow
{
}
