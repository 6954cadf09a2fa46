/// <summary>
/// State of a world-map chapter's machine while drawing the route line on to the next stage; it runs the
/// chapter's own steps for it.
/// </summary>
public class DrawLineState : fsm.State
{
    private WorldMapChapter chapter;

    public DrawLineState(WorldMapChapter _chapter, ChapterState _state, fsm.State _parent)
        : base(_state.ToString(), _parent)
    {
        chapter = _chapter;
        onEnter = (_exit, _enter) => chapter.EnterShowLine();
        onAction = (_state2) => chapter.ActionShowLine();
    }
}
