/*
 * Shows one entry of a recycling boss attack ranking list: name, level, score, head icon and rank.
 * The row is tinted green when the entry belongs to the local player. Ranks 1 to 3 show a medal
 * image and any other rank shows its number as text. As the list scrolls, the row takes its next
 * or previous entry from the scroll view, and a null entry hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Go_BossAttackRankListItem : BossAttackRankInfiniteItem
{
    private Text Txt_Rank;
    private Text Txt_Name;
    private Text Txt_Level;
    private Text Txt_Score;
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    private Image Img_Rank;

    protected override void Awake()
    {
        base.Awake();
        Txt_Rank = UGUITool.GetChildControl<Text>(gameObject, "Txt_Rank");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Txt_Level");
        Txt_Score = UGUITool.GetChildControl<Text>(gameObject, "Txt_Score");
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Go_PlayerIcon/Img_Frame");
        Img_Rank = UGUITool.GetChildControl<Image>(gameObject, "Img_Rank");
    }

    /// <summary>
    /// Every field is rewritten on each call, because rows are reused for different entries as the
    /// list scrolls.
    /// </summary>
    public void Init(BossAttackRankPlayerData _date)
    {
        Txt_Name.text = _date.name;
        Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), _date.lv);
        Txt_Score.text = _date.score.ToString();
        RefActor _actorRef = RefActor.GetRefData(_date.headIconId);
        // With no actor entry for the icon id, the icon keeps whatever sprite it showed before.
        if (_actorRef != null)
        {
            RefIcon.SetSprite(Img_Icon, _actorRef.HeadIcon);
        }
        // Colors are set in both branches, so a reused row does not keep the green of an earlier
        // entry.
        if (_date.isYourself)
        {
            Txt_Name.color = Constant.CatColorGreen;
            Txt_Level.color = Constant.CatColorGreen;
        }
        else
        {
            Txt_Name.color = Constant.CatColorWhite;
            Txt_Level.color = Constant.CatColorWhite;
        }
        // Ranks 1 to 3 hide the number text and show a medal sprite. For example, rank 2 shows
        // "Adorn_Rank_02".
        if (_date.rankLv == 1)
        {
            Txt_Rank.gameObject.SetActive(false);
            Img_Rank.gameObject.SetActive(true);
            RefIcon.SetSprite(Img_Rank, "Adorn_Rank_01");
        }
        else if (_date.rankLv == 2)
        {
            Txt_Rank.gameObject.SetActive(false);
            Img_Rank.gameObject.SetActive(true);
            RefIcon.SetSprite(Img_Rank, "Adorn_Rank_02");
        }
        else if (_date.rankLv == 3)
        {
            Txt_Rank.gameObject.SetActive(false);
            Img_Rank.gameObject.SetActive(true);
            RefIcon.SetSprite(Img_Rank, "Adorn_Rank_03");
        }
        else
        {
            // Any other rank, including 0 or negative values, is shown as plain text.
            Txt_Rank.gameObject.SetActive(true);
            Img_Rank.gameObject.SetActive(false);
            Txt_Rank.text = _date.rankLv.ToString();
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // A null entry means there is no data for this slot, so the row is hidden.
        BossAttackRankPlayerData _data = bossInvadeRankScrollView.GetNextItem();
        if (_data == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            Init(_data);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Same as DoFirstToLast, but takes the previous entry when the row wraps from bottom to
        // top.
        BossAttackRankPlayerData _data = bossInvadeRankScrollView.GetLastItem();
        if (_data == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            Init(_data);
        }
    }
}
