/*
 * Drives one selectable monster card in the attack deployment list. Init stores the card and the
 * shared deploy biz, binds child controls once, draws the card when its id is non-zero, and
 * rewires the click handler. A click toggles the card into or out of the battle through the biz,
 * and each move is guarded by its Check call. Holding the pointer fills an outline image over a
 * configured press time, and the outline is hidden once that time passes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UGCCandidateMonsterAttack : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Seconds a press must last to fill the outline; Init replaces it with the UgcCardPressTime
	/// setting, which defaults to 1.
	/// </summary>
	private float responseTime = 1f;

	private GameObject goCard;

	private GameObject goSelect;

	private Image imgCard;

	private Image imgFrame;

	private Image imgOutLine;

	private Text txtLevel;

	private Text txtCost;

	private Button btnSelect;

	/// <summary>
	/// Set by BindController so the child lookups run only once, even though both Init and
	/// DrawMonsterInfo can ask for them.
	/// </summary>
	private bool isAlreadyBindController;

	private bool down;

	private float timer;

	private UGCAttackDeployBiz biz;

	private UGCMonster currentMonster;

	public UGCMonster monster
	{
		get
		{
			return this.currentMonster;
		}
		private set
		{
			this.currentMonster = value;
		}
	}

	/// <summary>
	/// Controls are bound here when not yet bound, so even with a monster id of 0 the outline
	/// and button lookups below use assigned fields.
	/// </summary>
	public void Init(UGCMonster _monster, UGCAttackDeployBiz _biz)
	{
		this.biz = _biz;
		this.monster = _monster;
		this.responseTime = RefGeneral.GetFloatValue("UgcCardPressTime", 1f);
		if (!this.isAlreadyBindController)
		{
			this.BindController();
		}
		if (this.monster.id != 0)
		{
			this.DrawMonsterInfo(this.monster);
		}
		this.imgOutLine.gameObject.SetActive(false);
		// Clearing first keeps a reused card from stacking one more handler per Init, which would
		// run the toggle several times per click.
		this.btnSelect.onClick.RemoveAllListeners();
		this.btnSelect.onClick.AddListener(new UnityAction(this.BtnSelect_OnClick));
	}

	private void BindController()
	{
		this.imgCard = base.gameObject.GetChildControl<Image>("Go_Card/Img_Icon");
		this.imgFrame = base.gameObject.GetChildControl<Image>("Go_Card/Img_Frame");
		this.imgOutLine = base.gameObject.GetChildControl<Image>("Go_Card/Img_OutLine");
		this.txtLevel = base.gameObject.GetChildControl<Text>("Go_Card/Img_LevelBg/Txt_Level");
		this.txtCost = base.gameObject.GetChildControl<Text>("Go_Card/Img_RoundNumbase/Txt_RoundNum");
		this.btnSelect = base.GetComponent<Button>();
		this.goSelect = base.transform.Find("Go_Selected").gameObject;
		this.isAlreadyBindController = true;
	}

	private void BtnSelect_OnClick()
	{
		bool selected = this.biz.IsSelected(this.monster);
		if (selected)
		{
			int removeErrorId;
			// A failed removal is ignored without a message, and its error id is never read.
			if (this.biz.CheckRemoveFromBattle(this.monster, out removeErrorId))
			{
				this.biz.RemoveFromBattle(this.monster);
			}
		}
		else
		{
			int addErrorId;
			if (this.biz.CheckAddToBattle(this.monster, out addErrorId))
			{
				this.biz.AddToBattle(this.monster);
			}
			else
			{
				int errorId = addErrorId;
				// Error 1 means the battle set is full and shows a tip; error 2 only logs; any
				// other id fails silently.
				if (errorId != 1)
				{
					if (errorId == 2)
					{
						CatDebugger.Log("卡牌已经被选择!");
					}
				}
				else
				{
					GameMessage.TipsMessage(GameMessage.GetLang("CardFullTips"), 200f, 1f);
				}
			}
		}
	}

	private void DisplayMonsterDetail()
	{
		UGCCardInfoBiz model = new UGCCardInfoBiz(this.monster);
		Singleton<UIWindowController>.Instance.OpenWindow("UGCCardInfoWin", model, null);
	}

	private void DrawMonsterInfo(UGCMonster _card)
	{
		if (!this.isAlreadyBindController)
		{
			this.BindController();
		}
		RefMosterCard refData = RefMosterCard.GetRefData(_card.id, _card.level);
		this.txtLevel.text = StringUtil.StringBuild(new object[]
		{
			GameMessage.GetLang("LvKey"),
			refData.cardLv
		});
		this.txtCost.text = refData.cardRound.ToString();
		RefIcon.SetSprite(this.imgCard, refData.cardIcon);
		RefIcon.SetSprite(this.imgFrame, StringUtil.StringBuild(new object[]
		{
			"Adorn_Outer_edgeFrame_0",
			refData.cardRare
		}));
		// The selected marker is taken from the biz only when the card is drawn.
		this.goSelect.SetActive(this.biz.IsSelected(this.monster));
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.down = true;
		this.timer = 0f;
		this.imgOutLine.gameObject.SetActive(true);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		this.down = false;
		this.timer = 0f;
		this.imgOutLine.gameObject.SetActive(false);
	}

	private void LateUpdate()
	{
		if (this.down)
		{
			this.timer += Time.deltaTime;
			// Fill is the held fraction of the press time: with responseTime 1 and 0.25 s held,
			// fill is 0.25; Clamp01 caps it at 1.
			this.imgOutLine.fillAmount = Mathf.Clamp01(this.timer / this.responseTime);
			// Only the outline is hidden here; down stays true, so the timer keeps counting until
			// the pointer is released.
			if (this.timer > this.responseTime)
			{
				this.imgOutLine.gameObject.SetActive(false);
			}
		}
	}
}
