/// <summary>
/// State of a world-map chapter's machine while unlocking the next stage; it runs the
/// chapter's own steps for it.
/// </summary>
public class UnlockState : fsm.State
{
    private WorldMapChapter chapter;

    public UnlockState(WorldMapChapter _chapter, ChapterState _state, fsm.State _parent)
        : base(_state.ToString(), _parent)
    {
        chapter = _chapter;
        onEnter = (_exit, _enter) => chapter.EnterUnlock();
        onAction = (_state2) => chapter.ActionUnlock();
        onExit = (_exit, _enter) => chapter.ExitUnlock();
    }
}
