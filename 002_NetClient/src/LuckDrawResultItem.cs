/*
 * Shows one lottery-draw result slot. Init fills the icon, quality background and frame, count and
 * star row, and keeps the name hidden. ShowName reveals the name and adds a highlight effect for
 * cards or high quality. ItemConvert turns a hero card that is already owned into its shard
 * display. Sprite names are built from the quality number. ShowName and ItemConvert later test the
 * card, quality and hero-active flag that Init stores.
 */
using UnityEngine;
using Debugger = UnityEngine.Debug;
using UnityEngine.UI;

public class LuckDrawResultItem : MonoBehaviour 
{
    const int GENERALSHARDID = 1999; 
    public Image imgIcon;
    public Image imgIconBg;
    public Image imgQualityFrame;
    public Text txtCount;
    public Text txtName;
    public StarLevelControl starLv;
    [System.NonSerialized]
    public RefCard card;
    [System.NonSerialized]
    public QualityType qualityLevel = QualityType.White;
    [System.NonSerialized]
    public bool IsHeroActived =false;

    public void Init(string _iconId, string _name, int _count, QualityType _quality,  ItemFrameType _frameType, RefCard _card = null, bool _isHeroActive = false)
    {
        qualityLevel = _quality;
        card = _card;
        IsHeroActived = _isHeroActive;

        txtName.text = GameMessage.GetLang(_name);
        txtName.gameObject.SetActive(false);
        // A count of 1 or less shows no number; 5 shows "5".
        txtCount.text = _count <= 1 ? string.Empty : _count.ToString();
        if(card != null)
        {
            starLv.gameObject.SetActive(true);
            // StarLv is divided by 10 with integer division, so 30 and 35 both give 3 stars.
            starLv.SetMaxStarLevel(card.StarLv / 10);
            starLv.SetStarLevel(card.StarLv / 10);
        }else
        {
            starLv.gameObject.SetActive(false);
        }
        RefIcon.SetSprite(imgIcon, _iconId);
        // Quality 3 yields the sprite name equipQualityBG_3.
        RefIcon.SetSprite(imgIconBg, StringUtil.StringBuild("equipQualityBG_",(int)_quality));
        // Frame types other than Normal and Shard leave the frame sprite as it was.
        switch (_frameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(imgQualityFrame, StringUtil.StringBuild("equipQualityFrame_", (int)_quality));

                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(imgQualityFrame, StringUtil.StringBuild("shardQualityFrame_", (int)_quality));

                break;
        }
    }

    public void StopEffect()
    {
        Singleton<SFXPlay>.Instance.Stop(gameObject); 
    }

    public void ShowName()
    {
        txtName.gameObject.SetActive(true);
        var showEffect = false;

        if(card!= null)
        {
            showEffect = true;
        }

        // Quality is compared by its integer value; 4 and above get the highlight even without a
        // card.
        if ((int)qualityLevel >= 4)
        {
            showEffect = true;
        }

        if (showEffect)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_ItemLight_1", 1f, true, WindowType.Modal, 2999); 
        }
    }
    
    
    public void ItemConvert()
    {
        #region 将英雄变为碎片
        //成功返回特效后,如果该英雄已经激活，则需要拿掉该抽卡结果，变为对应的英雄碎片，之后用变为碎片的结果刷新
        if (card != null && IsHeroActived)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_Chouka_Zh_1", 1f, false, WindowType.Modal, 0);

            string icon = string.Empty;
            ItemFrameType frameType;
            string _name = string.Empty;
            int quality = 0;
            int _count = 0;
            // The active flag passed to Init gates the conversion effect, but the sprites change
            // only if the hero module also reports the hero as active.
            if (HeroModule.BizHero.IsHeroActived(card.ActorID))
            {
                // The display item is reached through card.CardShardID to the shard's ItemID, and
                // from there to the uniform item's icon, name, frame type and quality.
                RefCardShard shard = RefCardShard.GetRefdata(card.CardShardID);
                _count = card.CardShardCount;
                RefUniformItem uniformItem = RefUniformItem.GetRefdata(shard.ItemID);
                icon = uniformItem.Icon;
                _name = uniformItem.Name;
                frameType = (ItemFrameType)uniformItem.FrameType;
                quality = uniformItem.Quality;
                RefIcon.SetSprite(imgIcon, icon);
                RefIcon.SetSprite(imgIconBg, StringUtil.StringBuild("equipQualityBG_", quality));
                switch (frameType)
                {
                    case ItemFrameType.Normal:
                        RefIcon.SetSprite(imgQualityFrame, StringUtil.StringBuild("equipQualityFrame_", quality));
                        break;
                    case ItemFrameType.Shard:
                        RefIcon.SetSprite(imgQualityFrame, StringUtil.StringBuild("shardQualityFrame_", quality));
                        break;
                }
                txtCount.text = _count <= 1 ? string.Empty : _count.ToString();
                txtName.text = GameMessage.GetLang(_name);

                // card and qualityLevel are not updated, so a later ShowName still treats this
                // slot as a card.
                starLv.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
