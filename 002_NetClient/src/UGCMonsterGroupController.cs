/*
 * Displays a monster group as a card or an empty placeholder, with no interaction. Awake caches
 * child controls by fixed paths, so DisplayMonsterGroup must be called after Awake. It stores the
 * group and redraws the level, round cost, count, icon and rarity frame from the card table.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCMonsterGroupController : MonoBehaviour
{
    private GameObject goCard;
    private GameObject goNull;
    private Image imgCard;
    private Image imgFrame;
    private Text txtLevel;
    private Text txtCost;
    private Text txtCount;

    public void DisplayMonsterGroup(UGCMonsterGroup _monsterGroup)
    {
        this.monsterGroup = _monsterGroup;
        DrawMonsterInfo(monsterGroup);
    }
    private UGCMonsterGroup m_MonsterGroup;
    public UGCMonsterGroup monsterGroup
    {
        get { return m_MonsterGroup; }
        private set { m_MonsterGroup = value; }
    }

    private void Awake()
    {
        // Throws if a named child is missing, since Find returns null before .gameObject is read.
        goCard = transform.Find("Go_Card").gameObject;
        goNull = transform.Find("Go_Null").gameObject;
        imgCard = goCard.GetChildControl<Image>("Img_Icon");
        imgFrame = goCard.GetChildControl<Image>("Img_CardFrame");
        txtLevel = goCard.GetChildControl<Text>("Img_LevelBg/Txt_Level");
        txtCost = goCard.GetChildControl<Text>("Img_RoundNumbase/Txt_RoundNum");
        txtCount = base.gameObject.GetChildControl<Text>("Txt_CardNum");
    }
    private void DrawMonsterInfo(UGCMonsterGroup _monsterGroup)
    {
        // Ids of zero or below show the placeholder and clear the count text; otherwise card data
        // comes from the monster's id and level.
        if (_monsterGroup.monster.id <= 0) {
            goNull.SetActive(true);
            goCard.SetActive(false);
            txtCount.text = string.Empty;
        }
        else {
            goNull.SetActive(false);
            goCard.SetActive(true);
            var mosterCard = RefMosterCard.GetRefData(_monsterGroup.monster.id, _monsterGroup.monster.level);
            txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), mosterCard.cardLv);
            txtCost.text = mosterCard.cardRound.ToString();
            // The count text is x followed by the count, for example x3 for three monsters.
            txtCount.text = StringUtil.StringBuild("x", monsterGroup.count);
            RefIcon.SetSprite(imgCard,  mosterCard.cardIcon);
            // The frame sprite name ends in cardRare, so rare 2 gives Adorn_Outer_edgeFrame_02.
            RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", mosterCard.cardRare));
        }
    }

}
