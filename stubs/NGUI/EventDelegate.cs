// Stand-in for NGUI's EventDelegate (NGUI is not in the project): the game names only its Callback
// delegate type, as a parameter of a download prompt.
public class EventDelegate
{
    public delegate void Callback();
}
