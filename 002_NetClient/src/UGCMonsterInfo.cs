/*
 * Shows one slot as either a monster card or an empty placeholder by switching between two child
 * objects. Both display methods bind the child controls on first use, so either may be called
 * first. The card view fetches reference card data by monster id and level and fills the icon,
 * rarity frame, level text and cost text from it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UGCモンスター情報
/// </summary>
public class UGCMonsterInfo : MonoBehaviour
{
    #region member

    /// <summary>
    /// モンスターオブジェクト
    /// </summary>
    private GameObject goMonster;

    /// <summary>
    /// 空セレクタ
    /// </summary>
    private GameObject goNull;

    /// <summary>
    /// アイコン
    /// </summary>
    private Image imgIcon;

    /// <summary>
    /// アイコンのフレーム
    /// </summary>
    private Image imgFrame;

    /// <summary>
    /// レベル
    /// </summary>
    private Text txtLevel;

    /// <summary>
    /// コスト
    /// </summary>
    private Text txtCost;
    
    /// <summary>
    /// プレハブ、キャンバス、コントローラをすでにバインドしたかどうか
    /// </summary>
    private bool isAlreadyBindController = false;

    #endregion

    #region init

    #endregion

    #region displayMethod

    /// <summary>
    /// モンスターの情報を表示
    /// </summary>
    /// <param name="_monster">入れるべきモンスター</param>
    public void DisplayMonsterInfo(UGCMonster _monster)
    {
        // Lookups by child path run once, on whichever display call comes first; the flag stops
        // later calls from repeating them.
        if (!isAlreadyBindController)
        {
            BindController();
        }

        // Only one of the two children is active at a time; DisplayEmpty sets the opposite pair.
        goMonster.SetActive(true);
        goNull.SetActive(false);

        // Card data is keyed by both id and level, so the same monster at another level may show a
        // different icon or cost.
        RefMosterCard monsterCard = RefMosterCard.GetRefData(_monster.id, _monster.level);

        // アイコン設定
        RefIcon.SetSprite(imgIcon, monsterCard.cardIcon);
        // The frame sprite name is built from a fixed prefix plus the card rarity, so each rarity
        // value needs a matching sprite.
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", monsterCard.cardRare));
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _monster.level);// レベル
        txtCost.text = monsterCard.cardRound.ToString();//  補給ターン
    }

    /// <summary>
    /// 空の表示
    /// </summary>
    public void DisplayEmpty()
    {
        if (!isAlreadyBindController)
        {
            BindController();
        }

        goMonster.SetActive(false);
        goNull.SetActive(true);
    }

    #endregion

    #region otherMethod

    /// <summary>
    /// 各キャンバス、コントローラをバインドする
    /// </summary>
    private void BindController()
    {
        goMonster = this.transform.Find("Go_Card").gameObject;
        goNull = this.transform.Find("Go_Null").gameObject;
        imgIcon = goMonster.GetChildControl<Image>("Img_Icon");
        imgFrame = goMonster.GetChildControl<Image>("Img_CardFrame");
        txtLevel = goMonster.GetChildControl<Text>("Img_Levelbase/Txt_Level");
        txtCost = goMonster.GetChildControl<Text>("Img_RoundNumbase/Txt_RoundNum");

        // The flag is set only after every lookup above succeeds, so a throw leaves it false and
        // the next display call retries the binding.
        this.isAlreadyBindController = true;
    }

    #endregion
}
