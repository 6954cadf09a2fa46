/*
 * Battle manager that inherits everything from BaseBattleManager, adding only an empty
 * constructor.
 */
using UnityEngine;

public class TangledWarfarePVEBattleManager : BaseBattleManager
{
    public TangledWarfarePVEBattleManager()
    {

    }
}
