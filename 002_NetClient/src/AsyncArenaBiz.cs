/*
 * Holds the async arena screen's state as UniRx ReactiveProperty fields that views can observe.
 * The constructor first gives the fields their starting values from the arena data, the currency
 * data, the attacker battle team and CharacterMgr. It then subscribes so that later changes
 * overwrite the same fields. Updates come in two ways: UniRx subscriptions, whose handles are kept
 * in the subscribe list, and handler methods registered on the arena data interface. OnDispose
 * undoes both, so an instance keeps receiving updates until it is disposed. Swipes and opponent
 * lookups only forward to the arena data interface.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;

public class AsyncArenaBiz : CatBizBase 
{
    public IAsyncArenaData mIAsyncArenaData;
    public ICurrencyData mICurrencyData;
    public ICharacterCombatPower mICharacterCombatPower;

    /// <summary>
    /// UniRx's ReactiveProperty skips the notification when the new value equals the old one. If
    /// the same list instance is assigned again after its contents changed in place, observers are
    /// not told.
    /// </summary>
    public ReactiveProperty<List<OpponentInfo>> mOpponentList = new ReactiveProperty<List<OpponentInfo>>();

    public ReactiveProperty<int> mGoldCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mDiamondCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mVigorCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mCombatPower = new ReactiveProperty<int>();
    public ReactiveProperty<int> mTeamHeadIcon = new ReactiveProperty<int>();
    public ReactiveProperty<List<int>> mRankBonusIdList = new ReactiveProperty<List<int>>();
    public ReactiveProperty<List<int>> mRankBonusNumList = new ReactiveProperty<List<int>>();
    public ReactiveProperty<int> mMyRank = new ReactiveProperty<int>();
    public ReactiveProperty<AsyncArenaTeamInfo> mAsyncTeamInfo = new ReactiveProperty<AsyncArenaTeamInfo>();
    public ReactiveProperty<List<SwipeData>> mAsyncArenaSwipeDataList = new ReactiveProperty<List<SwipeData>>(); 
    public ReactiveProperty<string> mMyName = new ReactiveProperty<string>();
    public ReactiveProperty<int> mMyTeamLevel = new ReactiveProperty<int>();
    public ReactiveProperty<int> mReputation = new ReactiveProperty<int>();
    
    public ReactiveProperty<List<int>> mMyTeamList = new ReactiveProperty<List<int>>();
    /// <summary>
    /// Collects the UniRx subscription handles so OnDispose can dispose them all.
    /// </summary>
    protected List<System.IDisposable> subscribe = new List<System.IDisposable>();


	public AsyncArenaBiz(IAsyncArenaData iAsyncArenaData,ICurrencyData iCurrencyData,ICharacterCombatPower iCombatPower)
	{
        mIAsyncArenaData = iAsyncArenaData;
        mICurrencyData = iCurrencyData;
        mICharacterCombatPower = iCombatPower;

        //set data
        mOpponentList.Value = iAsyncArenaData.GetOpponentList();

		mGoldCount.Value = iCurrencyData.GetCurrency(ItemType.Gold);
		mDiamondCount.Value = iCurrencyData.GetCurrency(ItemType.Diamond);
		mVigorCount.Value = iCurrencyData.GetCurrency(ItemType.Vigour);
        mReputation.Value = iCurrencyData.GetCurrency(ItemType.Reputation);

        // Combat power is summed from the attacker team of the async battle dungeon. It is not
        // taken from the combat power interface.
        var battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.AsyncBattle, EDungeonTeamType.Attacker));
        var heroList = battleTeamBiz.HeroList;
        int combatPower = 0;

        for (int i = 0; i < heroList.Count; i++)
        {
            int guid = heroList[i];
            // A guid of -1 marks an empty slot and adds nothing. Example: heroList [12, -1, 30]
            // with fight powers 500 and 700 gives 1200.
            if (guid == -1)
                continue;  

            combatPower += HeroModule.BizHero.GetFightPower(guid);
        }
		mCombatPower.Value = combatPower;

        mMyRank.Value = iAsyncArenaData.GetMyRank();

		mTeamHeadIcon.Value = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;
        mMyName.Value = Singleton<CharacterMgr>.Instance.TeamName.Value;

        mRankBonusIdList.Value = iAsyncArenaData.GetBonusIdList();
        mRankBonusNumList.Value = iAsyncArenaData.GetBonusNumList();

		mAsyncArenaSwipeDataList.Value = new List<SwipeData>();

        mMyTeamList.Value = new List<int>();

        
        //subscribe
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamHeadIconId.Subscribe(x => OnTeamHeadIconChange(x)));
        // mMyTeamLevel gets its value only through this subscription, since the constructor does
        // not set it directly.
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => OnGoldCountChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x => OnVigorCountChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe(x =>OnReputationChange(x)));

        // These registrations are made with method groups, and OnDispose passes the same methods
        // back. The delegates therefore compare equal, so each removal can match its registration.
        mIAsyncArenaData.SubscribeMyRankChange(OnMyRankChange);
        mIAsyncArenaData.SubscribeAsyncArenaTeamInfoChange(OnOpponentListChange);
        mIAsyncArenaData.SubscribeAsyncArenaTeamInfoChange(OnAsyncArenaTeamInfoChange);
        mIAsyncArenaData.SubscribeAsyncArenaSwipeDataChange(OnSwipeDataChange);
        mIAsyncArenaData.SubscribeMyTeamListChange(OnMyTeamListChange);
    }

	protected override void OnDispose ()
	{
        mIAsyncArenaData.RemoveMyTeamListChange(OnMyTeamListChange);
        mIAsyncArenaData.RemoveAsyncArenaTeamInfoChange(OnOpponentListChange);
        mIAsyncArenaData.RemoveAsyncArenaTeamInfoChange(OnAsyncArenaTeamInfoChange);
        mIAsyncArenaData.RemoveAsyncArenaSwipeDataChange(OnSwipeDataChange);
        mIAsyncArenaData.RemoveMyRankChange(OnMyRankChange);

        // Disposes the handles in reverse order of subscription, then clears the list. A second
        // OnDispose would find nothing left to dispose.
        for (int i = subscribe.Count - 1; i >= 0 ; i--) {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
	}

	/// <summary>
	/// Static: it looks the interface up through PersistentMgr instead of using an instance field,
	/// so it can be called before any AsyncArenaBiz exists.
	/// </summary>
	public static void RequestOpponentInfo()
	{
        IAsyncArenaData iAsyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
		iAsyncArenaData.RequestOpponentList(null);    
	}

	public void RequestAsyncArenaTeamInfo(int rank)
	{
	}

    public void DoAsyncArenaSwipe(int rank, int swipeTimes)
    {
        mIAsyncArenaData.DoAsyncArenaSwipe(rank, swipeTimes);
    }

	public OpponentInfo GetOpponentInfoAtRank(int rank)
	{
        return mIAsyncArenaData.GetOpponentInfoAtRank(rank);
	}

	/// <summary>
	/// Re-reads the whole list from the interface instead of using event arguments, because the
	/// registered event passes none.
	/// </summary>
	void OnOpponentListChange()
	{
        mOpponentList.Value = mIAsyncArenaData.GetOpponentList();
	}

	void OnTeamHeadIconChange(int iconKey)
	{
		mTeamHeadIcon.Value = iconKey;
	}

    void OnTeamLevelChange(int teamLevel)
    {
        mMyTeamLevel.Value = teamLevel;
    }

	void OnAsyncArenaTeamInfoChange()
	{
        mAsyncTeamInfo.Value = mIAsyncArenaData.GetAsyncArenaTeamInfo();
	}

	void OnGoldCountChange(int goldCount)
	{
		mGoldCount.Value = goldCount;
	}

	void OnDiamondChange(int diamondNum)
	{
		mDiamondCount.Value = diamondNum;
	}

	void OnVigorCountChange(int vigorChange)
	{
		mVigorCount.Value = vigorChange;
	}

	void OnCombatPowerChange(int combatPower)
	{
		mCombatPower.Value = combatPower;
	}

	void OnMyRankChange()
	{
        mMyRank.Value = mIAsyncArenaData.GetMyRank();
	}

	void OnSwipeDataChange()
	{
		mAsyncArenaSwipeDataList.Value = mIAsyncArenaData.GetAsyncArenaSwipeDataList();
	}

    /// <summary>
    /// Stores the caller's list reference as it is, without copying it.
    /// </summary>
    void OnMyTeamListChange(List<int> myTeamList)
    {
        mMyTeamList.Value = myTeamList;
    }

    private void OnReputationChange(int reputation)
    {
        mReputation.Value = reputation;
    }
}
