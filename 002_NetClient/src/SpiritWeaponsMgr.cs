using System.Collections.Generic;
using UniRx;

/// <summary>
/// 神器管理
/// One ClientSpiritWeapons for each RefCraftEssence row, in table order, and the one the
/// spirit weapon windows show.
/// </summary>
public class SpiritWeaponsMgr : Singleton<SpiritWeaponsMgr>
{
    private List<ClientSpiritWeapons> clientSpiritWeaponsList;

    /// <summary>
    /// 当前选中的神器
    /// </summary>
    public ReactiveProperty<ClientSpiritWeapons> CurrentSpiritWeapons = new ReactiveProperty<ClientSpiritWeapons>();

    /// <summary>
    /// Built from the table on first use.
    /// </summary>
    public List<ClientSpiritWeapons> ClientSpiritWeaponsList
    {
        get
        {
            if (clientSpiritWeaponsList == null)
            {
                clientSpiritWeaponsList = new List<ClientSpiritWeapons>();
                RefCraftEssence[] _refDatas = CatConfigDataBase<RefCraftEssence>.GetAll();
                for (int i = 0; i < _refDatas.Length; i++)
                {
                    clientSpiritWeaponsList.Add(new ClientSpiritWeapons(_refDatas[i]));
                }
            }
            return clientSpiritWeaponsList;
        }
    }

    /// <summary>
    /// The weapon at _index of the list, or null (logged) past its end.
    /// </summary>
    public ClientSpiritWeapons Get(int _index)
    {
        if (_index < 0 || _index >= ClientSpiritWeaponsList.Count)
        {
            CatDebugger.LogError(string.Format("SpiritWeaponsMgr.Get => 没有第{0}个神器", _index));
            return null;
        }
        return ClientSpiritWeaponsList[_index];
    }
}
