/*
 * Drives one selectable monster card in a candidate selection list. Init stores the monster and
 * the shared selection logic object, binds child controls once, rewires the button, then draws the
 * card and its selected mark. Each click toggles the monster into or out of the candidate set
 * through that shared object. The object is first asked whether the change is allowed, and the
 * mark is redrawn from its answer. The component can be reinitialized with another monster, so its
 * button listeners are cleared each time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UGCモンスターセレクター
/// </summary>
public class UGCMonsterSelectController : MonoBehaviour
{
    #region member

    /// <summary>
    /// カードの画像
    /// </summary>
    private Image imgCard;

    /// <summary>
    /// カードレアリティに対応するフレーム
    /// </summary>
    private Image imgFrame;

    /// <summary>
    /// 選択中のオブジェクト
    /// </summary>
    private GameObject goSelectSign;

    /// <summary>
    /// レベル表示用のtext
    /// </summary>
    private Text txtLevel;

    /// <summary>
    /// ラウンド補給表示用のtext
    /// </summary>
    private Text txtCost;

    /// <summary>
    /// ボタン用
    /// </summary>
    private Button btnSelect;

    /// <summary>
    /// プレハブ、キャンバス、コントローラをすでにバインドしたかどうか
    /// </summary>
    private bool alreadyBindController = false;

    /// <summary>
    /// モンスターのインスタンス
    /// </summary>
    private UGCMonster monster;

    /// <summary>
    /// ビジネスロジック
    /// </summary>
    private UGCCandidateMonsterSelectBiz biz;

    #endregion

    #region init

    #endregion

    #region displayMethod

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_monster">入れるべきモンスター</param>
    public void Init(UGCMonster _monster, UGCCandidateMonsterSelectBiz _biz)
    {
        // Both fields must be set before the button is wired, because the click handler reads them
        // on every click.
        this.biz = _biz;
        this.monster = _monster;
        if (!alreadyBindController)
        {
            BindController();
        }

        // Clearing first keeps a reused item from running the handler several times per click
        // after repeated Init calls.
        btnSelect.onClick.RemoveAllListeners();
        btnSelect.onClick.AddListener(Button_OnClick);
        DisplayCardInfo(_monster);
        // The mark comes from the biz's current state, so an item reinitialized for an already
        // chosen monster shows as selected.
        DisplaySelectSign(biz.CheckSelected(_monster));
    }

    /// <summary>
    /// カードの情報を表示
    /// </summary>
    private void DisplayCardInfo(UGCMonster _monster)
    {
        RefMosterCard monsterCard = RefMosterCard.GetRefData(_monster.id, _monster.level);
        
        // アイコン設定
        RefIcon.SetSprite(imgCard, monsterCard.cardIcon);
        RefIcon.SetSprite(imgFrame, StringUtil.StringBuild("Adorn_Outer_edgeFrame_0", monsterCard.cardRare));
        txtLevel.text = StringUtil.StringBuild(GameMessage.GetLang("LvKey"), _monster.level);// レベル
        txtCost.text = monsterCard.cardRound.ToString();//  補給ターン
    }

    /// <summary>
    /// 選択中のフレームを表示
    /// </summary>
    /// <param name="_selected"></param>
    private void DisplaySelectSign(bool _selected)
    {
        goSelectSign.SetActive(_selected);
    }

    #endregion

    #region otherMethod

    /// <summary>
    /// 選択ボタンクリック
    /// </summary>
    private void Button_OnClick()
    {
        // 選択されていたら、解除
        if (biz.CheckSelected(this.monster))
        {
            int _reason = 0;
            // Removal is gated by the biz; when it refuses, nothing changes, the reason code is
            // not read and no message appears.
            if (biz.CheckRemoveFromCandidateCard(this.monster, out _reason))
            {
                biz.RemoveFromCandidate(this.monster);
                // The mark is redrawn from the biz instead of being set directly, so the display
                // follows what the removal actually did.
                DisplaySelectSign(biz.CheckSelected(this.monster));
            }
        }
        else
        {

            int _reason = 0;
            if (biz.CheckAddToCandidateCard(this.monster, out _reason))
            {
                biz.AddToCandidateCard(this.monster);
                DisplaySelectSign(biz.CheckSelected(this.monster));
            }
            else
            {
                // Only reason 1 shows a tip, with the maximum candidate count inserted into the
                // localized message; any other code leaves the display unchanged.
                switch (_reason)
                {
                    case 1: // 候補モンスター数がいっぱい
                        GameMessage.TipsMessage(GameMessage.GetLang("CardLayoutLimitTips", biz.candidateCountMax), 200f, 1f);
                        break;
                    case 2:
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 各キャンバス、コントローラをバインドする
    /// </summary>
    private void BindController()
    {
        imgCard = this.gameObject.GetChildControl<Image>("Img_Icon");
        imgFrame = this.gameObject.GetChildControl<Image>("Img_Frame");
        goSelectSign = this.transform.Find("Go_Selected").gameObject;
        txtLevel = gameObject.GetChildControl<Text>("Img_LevelBg/Txt_Level");
        txtCost = gameObject.GetChildControl<Text>("Img_RoundNumbase/Txt_RoundNum");
        // The Button is taken from this object itself, not from a child, so the root of the prefab
        // must carry it.
        btnSelect = this.GetComponent<Button>();

        this.alreadyBindController = true;
    }

    #endregion
}
