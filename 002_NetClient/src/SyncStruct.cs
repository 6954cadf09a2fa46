/// <summary>
/// An entry of a split body's sync list (BodySplitController.SyncList). Nothing fills the list
/// yet, so the entry carries no data.
/// </summary>
public class SyncStruct
{
}
