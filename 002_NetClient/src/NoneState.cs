/// <summary>
/// The idle state of a world-map chapter's animation (ChapterState.NONE): the chapter rests here,
/// doing nothing, until a passed stage sets the trigger of its transition to the pass animation.
/// </summary>
public class NoneState : fsm.State
{
    /// <summary>
    /// The chapter is taken like the other chapter states take it, but resting needs nothing of it.
    /// </summary>
    public NoneState(WorldMapChapter _chapter, ChapterState _state, fsm.State _parent) : base(_state.ToString(), _parent)
    {
    }
}
