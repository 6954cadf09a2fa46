/// <summary>
/// Passes each single compound request from DoCompoundEquipment to whatever handlers subscribe to
/// EquipmentCompoundEvent on the shared singleton instance.
/// </summary>
public class EquipmentCompoundManager : Singleton<EquipmentCompoundManager>
{
	public delegate void EquipmentCompoundHandler(RefEquipShard _equipment);
	
   
    /// <summary>
    /// 装备合成加成事件监听
    /// </summary>
    public event EquipmentCompoundHandler EquipmentCompoundEvent;

    /// <summary>
    /// 装备合成（单个加成）
    /// </summary>
    public void DoCompoundEquipment(RefEquipShard _equipment)
    {
        // Invoking the event with no subscribers would throw NullReferenceException, so the call
        // is skipped then.
        if(EquipmentCompoundEvent!=null)
            EquipmentCompoundEvent(_equipment);
    }

    /// <summary>
    /// 装备合成（全属性加成）
    /// </summary>
    public void DoCompoundEquipmentAll(RefEquipShard _equipment)
    {
        
    }



}
