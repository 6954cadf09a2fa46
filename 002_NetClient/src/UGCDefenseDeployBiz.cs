/*
 * Builds a working copy of the player's defense formation and edits it. The formation is a set of
 * combat matrices, each holding at most four monster groups under a per-matrix population cap.
 * Both constructors read the castle level, take the matrix count and population caps from the
 * island rank table, build a sorted pool of owned cards paged in fives, and copy the saved
 * formation from warModel. Callers use the Check methods to validate a move before calling Add or
 * Remove, which change only the local copy and raise events. RequestSaveDefendForm sends the
 * edited form to warModel and passes the result to the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UGC防御阵型配置。
/// </summary>
public class UGCDefenseDeployBiz : CatBizBase
{
	public delegate void UGCDefenseDeployHandler ();


	/// <summary>
	/// Raised after a card is added to or removed from a matrix; the other two events fire after
	/// the current matrix or the visible card page changes.
	/// </summary>
	public event UGCDefenseDeployHandler CombatMartixCardChagneEvent;
	public event UGCDefenseDeployHandler MartixChangeEvent;
	public event UGCDefenseDeployHandler CandidateGroupChangeEvent;

	public int castleLevel { get; private set; }

	/// <summary>
	/// 当前正在编辑的战斗阵型的格子。
	/// </summary>
	public int currentMartixIndex { get; private set; }

	/// <summary>
	/// 同时存在的阵型的数量。
	/// </summary>
	public int martixCount { get; private set; }

	/// <summary>
	/// 每个战斗阵型可以存放的最大人口。
	/// </summary>
	public int totalPopulation { get; private set; }

	/// <summary>
	/// 当前建立的所有卡牌。
	/// </summary>
	public List<UGCMonster> cardPool { get; private set; }

	/// <summary>
	/// cardPool以5个为一组，cardPool中共有多少组。
	/// </summary>
	public int monsterGroupCount { get; private set; }

	/// <summary>
	/// 正在显示的卡牌组的id。
	/// </summary>
	public int currentMonsterGroundCount { get; private set; }

	// 当前使用的阵型单独组建的意义是，如果不主动修改的话，update当前阵型就不会做任何事情。
	public bool singleCombatMartixModel { get; private set; }

	/// <summary>
	/// Maximum number of distinct monster groups, not individual cards, that one combat matrix can
	/// hold.
	/// </summary>
	private const int MARTIX_CARD_MAX = 4;
	// 每一页显示5个图腾。
	private const int MONSTER_GROUP_COUNT = 5;

	/// <summary>
	/// Only one pending save callback is kept, so a second save request replaces the first caller's
	/// callback.
	/// </summary>
	private System.Action<bool> defendFormSaveCallBack;

	private UGCWarModel warModel;
	private UGCCultivateModel cultivateModel;

	/// <summary>
	/// 最终配置的结果，由dataModel从Server获取得到，或配置完成之后会存储到dataModel中。
	/// </summary>
	private UGCDefendForm defendForm;

	/// <summary>
	/// 用于表示所要获取的浮空岛信息。
	/// 从cultivateModel中获取castle的数据，列出castle所在的地块有多大，并可以使用的阵型有多大。
	/// </summary>
	private RefFloatIslandRank floatIslandRankInfo;

	/// <summary>
	/// Editing mode: every matrix can be selected through SwitchCombatMartix, starting at matrix 0.
	/// </summary>
	public UGCDefenseDeployBiz ()
	{
		singleCombatMartixModel = false;

		// The models must be fetched first, because castleLevel, InitCardPool and InitDefendForm
		// all read from them.
		cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel> ();
		warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel> ();

		castleLevel = cultivateModel.castleData.level;
		floatIslandRankInfo = RefFloatIslandRank.GetRefData (castleLevel);

		// Example: layoutGroundNum 17 with an interval of 8 gives (17 - 1) / 8 = 2 matrices;
		// integer division drops any remainder.
		martixCount = (floatIslandRankInfo.layoutGroundNum - 1) / RefGeneral.GetIntValue ("ugcBornInterval", 8);
		currentMartixIndex = 0;
		// cardCostLimit holds one cap per matrix, so totalPopulation always matches the currently
		// selected matrix.
		totalPopulation = floatIslandRankInfo.cardCostLimit [currentMartixIndex];

		InitCardPool ();
		InitDefendForm (warModel.GetMyDefendForm (), martixCount);
	}

	/// <summary>
	/// Single-matrix mode: the matrix index is fixed here, and SwitchCombatMartix refuses every
	/// later change.
	/// </summary>
	public UGCDefenseDeployBiz (int _combatMartixIndex)
	{
		singleCombatMartixModel = true;
		currentMartixIndex = _combatMartixIndex;

		cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel> ();
		warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel> ();

		castleLevel = cultivateModel.castleData.level;
		floatIslandRankInfo = RefFloatIslandRank.GetRefData (castleLevel);

		martixCount = (floatIslandRankInfo.layoutGroundNum - 1) / RefGeneral.GetIntValue ("ugcBornInterval", 8);
		totalPopulation = floatIslandRankInfo.cardCostLimit [currentMartixIndex];

		InitCardPool ();
		InitDefendForm (warModel.GetMyDefendForm (), martixCount);
	}

	public bool SwitchCombatMartix (int _martixIndex)
	{
		// In single-matrix mode the selection never moves, so no event is raised.
		if (singleCombatMartixModel) {
			return false;
		}

		if (_martixIndex < 0 || _martixIndex >= martixCount) {
			return false;
		}

		currentMartixIndex = _martixIndex;
		// The cap is refreshed before the event fires, so listeners read the new matrix's limit.
		totalPopulation = floatIslandRankInfo.cardCostLimit [currentMartixIndex];

		if (MartixChangeEvent != null) {
			MartixChangeEvent ();
		}
		return true;
	}

	public bool TrySwitchGroup (int _groupIndex)
	{
		// The page index is valid only from 0 to monsterGroupCount - 1; an empty pool has no valid
		// page.
		if (_groupIndex >= 0 && _groupIndex < monsterGroupCount) {
			currentMonsterGroundCount = _groupIndex;
			if (CandidateGroupChangeEvent != null) {
				CandidateGroupChangeEvent ();
			}
			return true;
		}
		return false;
	}

	public bool TryGetMonsterGroup (int _groupIndex, out List<UGCMonster> _monsterList)
	{
		if (_groupIndex < 0 || _groupIndex >= monsterGroupCount) {
			_monsterList = null;
			return false;
		}

		_monsterList = new List<UGCMonster> ();
		// The last page can be partial. Example: with 12 cards, page 2 starts at 10 and takes
		// min(5, 12 - 10) = 2 cards.
		_monsterList.AddRange (cardPool.GetRange (_groupIndex * MONSTER_GROUP_COUNT, Mathf.Min (MONSTER_GROUP_COUNT, cardPool.Count - _groupIndex * MONSTER_GROUP_COUNT)));

		return true;
	}

	/// <summary>
	/// 从defineForm中获取已经存在UGCCombatMartix，如果_index越界，则返回false。
	/// </summary>
	/// <returns>The combat martix.</returns>
	/// <param name="_index">Index.</param>
	/// <param name="_matix">Matix.</param>
	public bool TryGetCombatMartix (int _index, out UGCCombatMartix _matix)
	{
		// The bound here is the actual list length, not martixCount, although InitDefendForm adds
		// martixCount entries.
		if (defendForm.combatMartixSet == null) {
			_matix = null;
			return false;
		}

		if (_index < 0 || _index >= defendForm.combatMartixSet.Count) {
			_matix = null;
			return false;
		}

		_matix = defendForm.combatMartixSet [_index];
		return true;
	}

	/// <summary>
	/// 向指定阵型添加卡牌，找不到合法位置时不做任何修改。
	/// </summary>
	/// <param name="_martixIndex">Martix index.</param>
	/// <param name="_card">Card.</param>
	public void AddToCombatMartix (int _martixIndex, UGCMonster _card)
	{
		int groupIndex = 0;

		// Only the slot search is repeated here; the population cap is checked in
		// CheckAddToCombatMartix, which callers run first.
		if (TryFindCombatPosition (_martixIndex, _card, out groupIndex)) {
			UGCCombatMartix martix = defendForm.combatMartixSet [_martixIndex];
			if (groupIndex < martix.monsterGroupSet.Count) {
				// An existing group gains one card, and the value returned by SetCount is written
				// back into the list slot.
				martix.monsterGroupSet [groupIndex] = martix.monsterGroupSet [groupIndex].SetCount (martix.monsterGroupSet [groupIndex].count + 1);
			} else {
				// No group for this card exists, so TryFindCombatPosition returned the next free
				// index, equal to Count, and a new group with count 1 is appended.
				martix.monsterGroupSet.Add (new UGCMonsterGroup (_card.id, _card.level, 1));
			}

			if (CombatMartixCardChagneEvent != null) {
				CombatMartixCardChagneEvent ();
			}
		}
	}

	public void RemoveFromCombatMartix (int _martixIndex, UGCMonster _card)
	{
		int index = 0;
		if (CheckRemoveFromCombatMartix (_martixIndex, _card, out index)) {
			UGCCombatMartix martix = defendForm.combatMartixSet [_martixIndex];
			// 倒序循环，以便修改组内数量时进行删除操作
			for (int i = martix.monsterGroupSet.Count - 1; i >= 0; i--) {
				if (martix.monsterGroupSet [i].monster.id == _card.id) {
					// Every group whose monster id matches is decremented; a group that would drop
					// to zero is removed instead of kept empty.
					int nextCount = Mathf.Clamp (martix.monsterGroupSet [i].count - 1, 0, int.MaxValue);
					if (nextCount <= 0) {
						martix.monsterGroupSet.RemoveAt (i);
					} else {
						martix.monsterGroupSet [i] = martix.monsterGroupSet [i].SetCount (nextCount);
					}
				}
			}

			if (CombatMartixCardChagneEvent != null) {
				CombatMartixCardChagneEvent ();
			}
		}
	}


	/// <summary>
	/// Error codes: 1 means the matrix index is out of range, 2 means there is no existing or free
	/// group slot, and 3 means the population cap would be exceeded.
	/// </summary>
	public bool CheckAddToCombatMartix (int _martixIndex, UGCMonster _card, out int _errorId)
	{
		// 检查阵型是否存在
		_errorId = 0;
		if (_martixIndex < 0 || _martixIndex >= martixCount) {
			// 目标阵型不存在，_martixIndex非法
			_errorId = 1;
			return false;
		}

		int groupIndex = 0;
		// 检查是否存在符合情况的格子
		if (!TryFindCombatPosition (_martixIndex, _card, out groupIndex)) {
			// 目标格子满了，找不到已经存在的或者是空的，或者_index非法
			_errorId = 2;
			return false;
		}

		// 需要先求出cardRound，再进行人口上限检查
		int nextPopulation = CalculateUsedPopulation (_martixIndex) + RefMosterCard.GetRefData (_card.id, _card.level).cardRound;
		// 检查人口条件
		if (nextPopulation > floatIslandRankInfo.cardCostLimit [_martixIndex]) {
			_errorId = 3;
			return false;
		}

		return true;
	}


	public bool CheckRemoveFromCombatMartix (int _martixIndex, UGCMonster _card, out int _errorId)
	{
		_errorId = 0;
		if (_martixIndex < 0 || _martixIndex >= martixCount) {
			_errorId = 1;
			return false;
		}

		bool hasCard = false;
		// combatMartixSet has martixCount entries from InitDefendForm, so the range check above
		// keeps this index valid.
		UGCCombatMartix martix = defendForm.combatMartixSet [_martixIndex];
		for (int i = 0; i < martix.monsterGroupSet.Count; i++) {
			UGCMonsterGroup group = martix.monsterGroupSet [i];
			if (group.monster.id == _card.id) {
				hasCard = true;
				break;
			}
		}
		// Removing is refused only when the card is absent; a present card always passes.
		if (!hasCard) {
			_errorId = 2;
			return false;
		}

		// 合法
		return true;
	}


	/// <summary>
	/// 计算目前已经使用的人口上限。
	/// </summary>
	/// <returns>The used population.</returns>
	/// <param name="_martixIndex">Martix index.</param>
	public int CalculateUsedPopulation (int _martixIndex)
	{
		int population = 0;

		// A null set or an out-of-range index counts as zero population rather than an error.
		if (defendForm.combatMartixSet == null || _martixIndex < 0 || _martixIndex >= defendForm.combatMartixSet.Count) {
			population = 0;
		} else {
			UGCCombatMartix martix = defendForm.combatMartixSet [_martixIndex];
			UGCMonster monster;
			RefMosterCard monsterInfo;
			int monsterCount = 0;
			// Example: groups of 2 cards at cardRound 3 and 1 card at cardRound 2 use 2*3 + 1*2 =
			// 8.
			for (int i = 0; i < martix.monsterGroupSet.Count; i++) {
				UGCMonsterGroup group = martix.monsterGroupSet [i];
				monster = group.monster;
				monsterCount = martix.monsterGroupSet [i].count;
				monsterInfo = RefMosterCard.GetRefData (monster.id, monster.level);

				// cardRound是一张卡牌所占用的空间
				population += monsterCount * monsterInfo.cardRound;
			}
		}
		return population;
	}


	/// <summary>
	/// 尝试为_card寻找合法的在指定combatMartix中的位置，并返回是否成功寻找到。
	/// 若_martixIndex越界，则返回false。
	/// 若_card已存在，则_index指向已存在的位置。
	/// 若_card不存在，则_index指向空位。
	/// 若_index达到限制，则返回false，且_index为0。
	/// </summary>
	/// <returns><c>true</c> if a position is found, <c>false</c> otherwise.</returns>
	/// <param name="_martixIndex">Martix index.</param>
	/// <param name="_card">Card.</param>
	/// <param name="_index">Index.</param>
	public bool TryFindCombatPosition (int _martixIndex, UGCMonster _card, out int _index)
	{
		if (_martixIndex < 0 || _martixIndex >= martixCount) {
			_index = 0;
			return false;
		}

		UGCCombatMartix combatMartix = defendForm.combatMartixSet [_martixIndex];

		// 如果已经存在该卡牌，则返回其所在的index
		UGCMonsterGroup group;
		// A group that already holds this card wins even when the matrix is full, so stacking more
		// of the same card never needs a new slot.
		for (int i = 0; i < combatMartix.monsterGroupSet.Count; i++) {
			group = combatMartix.monsterGroupSet [i];
			if (_card.id == group.monster.id) {
				_index = i;
				return true;
			}
		}

		// A new card gets the next index only while fewer than MARTIX_CARD_MAX groups exist.
		if (combatMartix.monsterGroupSet.Count < MARTIX_CARD_MAX) {
			_index = combatMartix.monsterGroupSet.Count;
			return true;
		}

		_index = 0;
		return false;
	}

	public void RequestSaveDefendForm (System.Action<bool> _callBack)
	{
		defendFormSaveCallBack = _callBack;
		// The form sent is the local working copy that Add and Remove have been editing.
		warModel.RequestSaveDefendMonsterForm (defendForm, SaveDefendFormCallBack);	
	}

	/// <summary>
	/// Relays warModel's save result to whichever callback was stored most recently.
	/// </summary>
	void SaveDefendFormCallBack (bool _ok)
	{
		if (defendFormSaveCallBack != null) {
			defendFormSaveCallBack (_ok);
		}
	}

	private void InitCardPool ()
	{
		cardPool = new List<UGCMonster> ();
		// Only monsters that TryGetMonster resolves and whose level is above 0 enter the pool.
		List<int> monsterIdList = cultivateModel.GetMonsterList ();
		UGCMonster monster;
		for (int i = 0; i < monsterIdList.Count; i++) {
			if (cultivateModel.TryGetMonster (monsterIdList [i], out monster)) {
				if (monster.level > 0) {
					cardPool.Add (monster);
				}
			}
		}
		// Page count is rounded up: 12 cards give (11) / 5 + 1 = 3 pages, 10 cards give 2, and 0
		// cards give 0.
		monsterGroupCount = cardPool.Count == 0 ? 0 : (cardPool.Count - 1) / MONSTER_GROUP_COUNT + 1;
		SortMonster (cardPool);
	}

	private void InitDefendForm (UGCDefendForm _originalForm, int _martixCount)
	{
		// A fresh form is built so edits stay off the saved one; the tile list is copied into a
		// new list.
		defendForm = new UGCDefendForm (_martixCount, _originalForm.tileSet.Count);
		defendForm.tileSet = new List<UGCTileGridData> (_originalForm.tileSet);

		// One empty matrix is added per slot the current castle level allows.
		for (int i = 0; i < _martixCount; i++) {
			defendForm.combatMartixSet.Add (new UGCCombatMartix ());
		}

		// Only the first min(allowed, saved) matrices are copied. Example: 3 saved and 2 allowed
		// copies 2; any extra allowed slots stay empty.
		int shareId = Mathf.Min (_martixCount, _originalForm.combatMartixSet.Count);
		UGCCombatMartix tragetMartix;
		for (int i = 0; i < shareId; i++) {
			tragetMartix = defendForm.combatMartixSet [i];
			for (int j = 0; j < _originalForm.combatMartixSet [i].monsterGroupSet.Count; j++) {
				// Each group is rebuilt with the same monster and count, so changing counts here
				// does not touch the saved form's group list.
				UGCMonsterGroup group = new UGCMonsterGroup ();
				UGCMonster monster = _originalForm.combatMartixSet [i].monsterGroupSet [j].monster;
				group.monster = monster;
				group.count = _originalForm.combatMartixSet [i].monsterGroupSet [j].count;
				tragetMartix.monsterGroupSet.Add (group);
			}
		}
	}

	private void SortMonster (List<UGCMonster> _monsterList)
	{
		// Order is higher level first, then higher cardRare; equal keys return 0, and List.Sort is
		// unstable, so such cards may appear in any relative order.
		_monsterList.Sort ((a, b) => {
			RefMosterCard monsterInfoA = RefMosterCard.GetRefData (a.id, a.level);
			RefMosterCard monsterInfoB = RefMosterCard.GetRefData (b.id, b.level);
			if (a.level > b.level) {
				return -1;
			} else if (a.level < b.level) {
				return 1;
			} else {
				if (monsterInfoA.cardRare > monsterInfoB.cardRare) {
					return -1;
				} else if (monsterInfoA.cardRare < monsterInfoB.cardRare) {
					return 1;
				}
			}
			return 0;
		});
	}
}
