/// <summary>
/// State of a world-map chapter's machine when its last stage is passed: the way on to the next
/// chapter opens; it runs the chapter's own step for it.
/// </summary>
public class NewChapterState : fsm.State
{
    private WorldMapChapter chapter;

    public NewChapterState(WorldMapChapter _chapter, ChapterState _state, fsm.State _parent)
        : base(_state.ToString(), _parent)
    {
        chapter = _chapter;
        onEnter = (_exit, _enter) => chapter.EnterNextChapter();
    }
}
