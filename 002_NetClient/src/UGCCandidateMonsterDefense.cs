/*
 * Drives one slot in the defense deployment list, which shows either a monster card or, for a
 * monster id of 0, an empty placeholder. Init must run before any pointer event, because the
 * controls are bound inside DrawMonsterInfo, which Init always calls. A click adds the monster to
 * the biz's current combat matrix when the biz allows it, and otherwise shows a tip for some error
 * ids. Holding the pointer fills an outline over the configured press time and then opens the
 * card's detail window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UGCCandidateMonsterDefense : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private float responseTime = 1f;

	private GameObject goMonster;

	private GameObject goNull;

	private Image imgCard;

	private Image imgFrame;

	private Image imgOutLine;

	private Text txtLevel;

	private Text txtCost;

	private Button btnSelect;

	private bool down;

	private float timer;

	private bool isAlreadyBindController;

	private UGCDefenseDeployBiz biz;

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

	public void Init(UGCMonster _monster, UGCDefenseDeployBiz _biz)
	{
		this.biz = _biz;
		this.monster = _monster;
		this.responseTime = RefGeneral.GetFloatValue("UgcCardPressTime", 1f);
		this.DrawMonsterInfo(this.monster);
		this.imgOutLine.gameObject.SetActive(false);
		// Clearing before adding keeps one handler per Init when the slot is reused.
		this.btnSelect.onClick.RemoveAllListeners();
		this.btnSelect.onClick.AddListener(new UnityAction(this.BtnSelect_OnClick));
	}

	private void BindController()
	{
		this.goNull = base.transform.Find("Go_Null").gameObject;
		this.goMonster = base.transform.Find("Go_Monster").gameObject;
		this.imgCard = this.goMonster.GetChildControl<Image>("Img_Icon");
		this.imgFrame = this.goMonster.GetChildControl<Image>("Img_Frame");
		this.imgOutLine = this.goMonster.GetChildControl<Image>("Img_OutLine");
		this.txtLevel = this.goMonster.GetChildControl<Text>("Img_LevelBg/Txt_Level");
		this.txtCost = this.goMonster.GetChildControl<Text>("Img_RoundNumbase/Txt_RoundNum");
		// The select button sits under Go_Monster, so it is hidden along with the card when the
		// slot is empty.
		this.btnSelect = this.goMonster.GetChildControl<Button>("Btn_Select");
		this.isAlreadyBindController = true;
	}

	private void BtnSelect_OnClick()
	{
		// The target matrix is read at click time, so switching matrices in the biz changes where
		// the next card goes.
		int currentMartixIndex = this.biz.currentMartixIndex;
		int addErrorId;
		if (this.biz.CheckAddToCombatMartix(currentMartixIndex, this.monster, out addErrorId))
		{
			this.biz.AddToCombatMartix(currentMartixIndex, this.monster);
		}
		else
		{
			int errorId = addErrorId;
			// Error 2 shows the full tip and error 3 the population tip; other ids fail without
			// feedback.
			if (errorId != 2)
			{
				if (errorId == 3)
				{
					GameMessage.TipsMessage(GameMessage.GetLang("UnderPpulationTips"), 200f, 1f);
				}
			}
			else
			{
				GameMessage.TipsMessage(GameMessage.GetLang("CardFullTips"), 200f, 1f);
			}
		}
	}

	private void DisplayMonsterDetail()
	{
		UGCCardInfoBiz model = new UGCCardInfoBiz(this.monster);
		Singleton<UIWindowController>.Instance.OpenWindow("UGCCardInfoWin", model, null);
	}

	private void DrawMonsterInfo(UGCMonster _monster)
	{
		if (!this.isAlreadyBindController)
		{
			this.BindController();
		}
		// Id 0 marks an empty slot: only the placeholder shows, and the reference data lookup is
		// skipped.
		if (_monster.id == 0)
		{
			this.goNull.SetActive(true);
			this.goMonster.SetActive(false);
		}
		else
		{
			this.goNull.SetActive(false);
			this.goMonster.SetActive(true);
			RefMosterCard refData = RefMosterCard.GetRefData(_monster.id, _monster.level);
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
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Each press is passed to UIRootTwoD.SendUseInteractiveDataToPhp before the hold starts.
		UIRootTwoD.Instance.SendUseInteractiveDataToPhp(base.gameObject);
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
			// This is the fraction of the press time held, so 0.5 s of 1 s gives half an outline.
			this.imgOutLine.fillAmount = Mathf.Clamp01(this.timer / this.responseTime);
			// The details window opens once after the threshold, and the press state is then
			// cleared.
			if (this.timer > this.responseTime)
			{
				this.down = false;
				this.timer = 0f;
				this.DisplayMonsterDetail();
				this.imgOutLine.gameObject.SetActive(false);
			}
		}
	}
}
