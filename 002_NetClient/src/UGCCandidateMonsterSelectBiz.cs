/*
 * Tracks the monsters picked as candidates from the defense deployment card pool, capped at a
 * configured count. Callers run the Check methods first, because the add and remove methods change
 * the list without testing anything.
 */
using System.Collections.Generic;

public class UGCCandidateMonsterSelectBiz : CatBizBase
{
	/// <summary>
	/// The constructor replaces this with the UgcCardMaxSelect setting, whose default of 0 makes
	/// every add check fail with error 1.
	/// </summary>
	public readonly int candidateCountMax = 5;

	private List<UGCMonster> candidateCardSet = new List<UGCMonster>();

	private List<UGCMonster> cardPoolList;

	private UGCDefenseDeployBiz defenseDeployBiz;

	public List<UGCMonster> cardPool
	{
		get
		{
			return this.cardPoolList;
		}
		private set
		{
			this.cardPoolList = value;
		}
	}

	private UGCDefenseDeployBiz ugcDefenseDeployBiz
	{
		get
		{
			return this.defenseDeployBiz;
		}
		set
		{
			this.defenseDeployBiz = value;
		}
	}

	public UGCCandidateMonsterSelectBiz(UGCDefenseDeployBiz _defenseDeployBiz)
	{
		this.ugcDefenseDeployBiz = _defenseDeployBiz;
		// The pool is the same list object the defense biz holds, so changes made there show up in
		// the pool checks.
		this.cardPool = this.ugcDefenseDeployBiz.cardPool;
		this.candidateCountMax = RefGeneral.GetIntValue("UgcCardMaxSelect", 0);
	}

	public void AddToCandidateCard(UGCMonster _card)
	{
		this.candidateCardSet.Add(_card);
	}

	public void RemoveFromCandidate(UGCMonster _card)
	{
		this.candidateCardSet.Remove(_card);
	}

	public void SetCandidateCard()
	{
	}

	public bool CheckSelected(UGCMonster _card)
	{
		return this.candidateCardSet.Contains(_card);
	}

	public bool CheckAddToCandidateCard(UGCMonster _card, out int _errorId)
	{
		_errorId = 0;
		// Checks run in order: a full set gives 1, an already chosen card 2, and a card not in the
		// pool 3; only the first match is reported.
		if (this.candidateCardSet.Count >= this.candidateCountMax)
		{
			_errorId = 1;
			return false;
		}
		if (this.candidateCardSet.Contains(_card))
		{
			_errorId = 2;
			return false;
		}
		if (!this.cardPool.Contains(_card))
		{
			_errorId = 3;
			return false;
		}
		return true;
	}

	public bool CheckRemoveFromCandidateCard(UGCMonster _card, out int _errorId)
	{
		_errorId = 0;
		if (!this.candidateCardSet.Contains(_card))
		{
			_errorId = 1;
			return false;
		}
		return true;
	}
}
