/// <summary>
/// A building kind the player owns and can place in the camp editor; BarrackData and TrapData add
/// their config rows.
/// </summary>
public class EditableUGCBuilding : UGCBuildingData
{
    public EditableUGCBuilding(BuildType _buildType, int _buildingClass, int _num, int _level)
        : base(_buildType, _buildingClass, _num, _level)
    {
    }
}
