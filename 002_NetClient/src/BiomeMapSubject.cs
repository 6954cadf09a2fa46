/// <summary>
/// PVEStudySubject handles a building tap by only showing the localized coming-soon tip.
/// </summary>
public interface BiomeMap
{
}

public class PVEStudySubject : IBuildingHandle, IBeastTraining
{
    public void Execute(BuildingBase _building)
    {
        GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"), 200);
    }
}

public interface IBeastTraining
{
}
