/// <summary>
/// State of a world-map chapter's machine while passing a stage: the pass effects play; it runs the
/// chapter's own steps for it.
/// </summary>
public class PassState : fsm.State
{
    private WorldMapChapter chapter;

    public PassState(WorldMapChapter _chapter, ChapterState _state, fsm.State _parent)
        : base(_state.ToString(), _parent)
    {
        chapter = _chapter;
        onEnter = (_exit, _enter) => chapter.EnterPass();
        onAction = (_state2) => chapter.ActionPass();
        onExit = (_exit, _enter) => chapter.EixtPass();
    }
}
