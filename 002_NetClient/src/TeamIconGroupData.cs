/// <summary>
/// One row of the team icon picker: the hero ids whose icons it shows (null for a row past the
/// end of the list).
/// </summary>
public class TeamIconGroupData
{
    public int[] heroIconIdArray;
}
