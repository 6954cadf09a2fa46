/// <summary>
/// The idle state of a world-map chapter's animation (ChapterState.NONE): the chapter waits here
/// until a passed stage triggers its transition to the pass animation.
/// </summary>
public class NoneState : fsm.State
{
    protected WorldMapChapter chapter;

    public NoneState(WorldMapChapter _chapter, ChapterState _state, fsm.State _parent) : base(_state.ToString(), _parent)
    {
        chapter = _chapter;
    }

    /// <summary>
    /// A transition to _target, fired by its trigger or by a condition given to when().
    /// </summary>
    public new ChapterStateTransition to(fsm.State _target)
    {
        ChapterStateTransition transition = new ChapterStateTransition();
        transition.source = this;
        transition.target = _target;
        transitionList.Add(transition);
        return transition;
    }
}
