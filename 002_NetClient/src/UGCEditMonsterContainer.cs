/*
 * Shows one monster group as a card or an empty placeholder, with a remove button. Awake caches
 * child controls by fixed paths, so the prefab must have those children. Init stores the group and
 * biz and binds the button. RefreshMonsterInfo redraws the card and plays an effect when the count
 * rises. A click asks biz to remove the monster from its current matrix index.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCEditMonsterContainer : MonoBehaviour
{
    private GameObject goCard;
    private GameObject goNull;
    private GameObject goEffectPoint;
    private Image imgCard;
    private Image imgFrame;
    private Text txtLevel;
    private Text txtCost;
    private Text txtCount;
    private Button btnRemove;

    private UGCDefenseDeployBiz biz;

    public RectTransform rectTransform
    {
        get{
            return base.transform as RectTransform;
        }
    }
    //=========================================
    private UGCMonsterGroup m_MonsterGroup;
    public UGCMonsterGroup monsterGroup
    {
        get { return m_MonsterGroup; }
        private set { m_MonsterGroup = value; }
    }

    public void Init(UGCMonsterGroup _monsterGroup, UGCDefenseDeployBiz _biz)
    {
        this.biz = _biz;
        this.monsterGroup = _monsterGroup;
        DrawMonsterInfo(monsterGroup);
        
        // Clearing first keeps a single listener when the same container is initialised again.
        btnRemove.onClick.RemoveAllListeners();
        btnRemove.onClick.AddListener(BtnRemove_OnClick);
    }
    public void RefreshMonsterInfo(UGCMonsterGroup _monsterGroup)
    {
        // Compared before the stored group is overwritten: a count going from 2 to 3 plays the
        // effect, while 3 to 2 or 3 to 3 does not. Init must run first so there is a previous
        // group to compare.
        bool isNew = _monsterGroup.count > this.monsterGroup.count;
        this.monsterGroup = _monsterGroup;
        DrawMonsterInfo(monsterGroup);
        if (isNew) {
            Singleton<SFXPlay>.Instance.PlayUIEffect(goEffectPoint, "E_UGCCardSetting_1");
        }
    }
    private void BtnRemove_OnClick()
    {
        // Removal is attempted only after biz approves it for the current matrix index; the error
        // id is not shown.
        var combatIndex = this.biz.currentMartixIndex;
        var _errorId = 0;
        if (this.biz.CheckRemoveFromCombatMartix(combatIndex, this.monsterGroup.monster, out _errorId)) {
            this.biz.RemoveFromCombatMartix(combatIndex, this.monsterGroup.monster);
        }
    }

    private void Awake()
    {
        goCard = transform.Find("Go_Card").gameObject;
        goNull = transform.Find("Go_Null").gameObject;
        goEffectPoint = transform.Find("Go_Effect").gameObject;
        imgCard = goCard.GetChildControl<Image>("Img_Icon");
        imgFrame = goCard.GetChildControl<Image>("Img_CardFrame");
        txtLevel = goCard.GetChildControl<Text>("Img_LevelBg/Txt_Level");
        txtCost = goCard.GetChildControl<Text>("Img_RoundNumbase/Txt_RoundNum");
        
        txtCount = base.gameObject.GetChildControl<Text>("Txt_CardNum");
        btnRemove = base.gameObject.GetChildControl<Button>("Btn_Remove");
    }
    void OnDisable()
    {
        // Stops any effect still playing on the effect point when the slot is disabled.
        Singleton<SFXPlay>.Instance.Stop(goEffectPoint);
    }
    private void DrawMonsterInfo(UGCMonsterGroup _monsterGroup)
    {
        // Ids of zero or below mean an empty slot: the placeholder shows and the count text is
        // cleared.
        if (_monsterGroup.monster.id <= 0) {
            goNull.SetActive(true);
            goCard.SetActive(false);
            txtCount.text = string.Empty;
        }
        else {
            goNull.SetActive(false);
            goCard.SetActive(true);
            // Card data is looked up by id and level. The frame sprite name appends cardRare, so
            // rare 3 gives Adorn_Outer_edgeFrame_03.
            var mosterCard = RefMosterCard.GetRefData(_monsterGroup.monster.id, _monsterGroup.monster.level);
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), mosterCard.cardLv);
            txtCost.text = mosterCard.cardRound.ToString();
            // Reads the stored monsterGroup, which callers set to the same group before drawing.
            txtCount.text = StringUtil.StringBuild("x", monsterGroup.count);
            RefIcon.SetSprite(imgCard,  mosterCard.cardIcon);
            RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", mosterCard.cardRare));
        }
    }
}
