/*
 * Declares the async PVP result contract: victory figures arrive as separate integers or a failure
 * message, the outcome goes out with per-hero data and cheat-check entries, and draw rewards are
 * read back.
 */
using System.Collections.Generic;
using NetClient;
using UniRx;
public interface IAsyncBattleResultData
{
    void GetAsyVictorInfo(int _prestige, int _gold, int _diamond,int _oldrank, int _newrank, int _oldGrade, int _newGrade, int _rankup,int _teamExp);
    void GetAsyFailInfo(ArenaFightResultFail protoBodyfail);
    PlayerBattleData GetExport(long _heroid);
    int GetTeamAllInfo(List<AsyPlayInfo> _teaminfo, List<AsyPlayInfo> _myteaminfo);
    void Send_GetResult(PVPCompleteType _type,List<PlayerBattleData> _battleData,List<FightDataCheatCheck> _cheatList);
    List<ItemStack> GetItemDraw();
    /// <summary>
    /// The equipment among the draw rewards, by instance id.
    /// </summary>
    Dictionary<int, HeroEquip> GetEquiDraw();
    /// <summary>
    /// A UniRx ReactiveProperty, so callers can subscribe to draw-count changes instead of polling
    /// it.
    /// </summary>
    ReactiveProperty<int> GetDrawNum();
    void SetDrawNum(int _num);
}
