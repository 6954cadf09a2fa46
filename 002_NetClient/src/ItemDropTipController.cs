/*
 * Shows a floating pickup tip for an item stack that drifts upward while fading out over LifeTime
 * seconds, then hands itself back to TipMgr. SetContent fills in the name, the count and the
 * quality-coloured icon parts, and it restarts the timer so a recycled tip plays again from full
 * opacity. Awake binds the child controls by path before any SetContent call. OnLifeEnd restores
 * full alpha on every part so the next reuse does not start invisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDropTipController : MonoBehaviour
{
    /// <summary>
    /// Seconds from SetContent to recycling; also the span over which the tip fades.
    /// </summary>
    public float LifeTime = 2;

    Image __item_bg;
    Image __item;
    Image __item_frame;
    Text __item_name;
    Text __item_staict;
    Text __item_count;

    float timer;

    RectTransform rect;


    public void SetContent(ItemStack _itemStack)
    {
        timer = 0;
        var item = _itemStack.Item.UniformRefdata;
        __item_name.text = RefLanguage.GetLanguage(item.Name).Content;
        __item_count.text = _itemStack.Count.ToString();
        // Gold shows only its texts: its icon parts are hidden, and the text colours are left as
        // they were.
        if(item.ItemType == ItemType.Gold)
        {
            __item_bg.gameObject.SetActive(false);
            __item.gameObject.SetActive(false);
            __item_frame.gameObject.SetActive(false);
        }
        else
        {
            __item_bg.gameObject.SetActive(true);
            __item.gameObject.SetActive(true);
            __item_frame.gameObject.SetActive(true);
            // Quality indexes QualityColor directly and also names the quality sprites: for
            // example, quality 3 uses equipQualityBG_3 and equipQualityFrame_3.
            __item_name.color = Constant.QualityColor[item.Quality];
            __item_staict.color = Constant.QualityColor[item.Quality];
            __item_count.color = Constant.QualityColor[item.Quality];
            RefIcon.SetSprite(__item_bg, "equipQualityBG_" + item.Quality);
            RefIcon.SetSprite(__item, item.Icon);
            RefIcon.SetSprite(__item_frame,"equipQualityFrame_"+item.Quality);
        }
    }

    void Awake()
    {
        __item_name = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemInfo/Txt_Name");
        __item_staict = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemInfo/Txt_static");
        __item_count = UGUITool.GetChildControl<Text>(gameObject, "Go_ItemInfo/Txt_Count");
        __item_bg = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_BG");
        __item = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_ItemIcon");
        __item_frame = UGUITool.GetChildControl<Image>(gameObject, "Go_ItemIcon/Img_ItemFrame");
        rect = this.transform as RectTransform;
    }

    void Update()
    {
        if(timer < LifeTime)
        {
            timer += Time.deltaTime;
            // Alpha falls linearly from 1 to 0: with LifeTime 2, alpha is 0.75 at timer 0.5.
            var alpha = (LifeTime - timer) / LifeTime;
            __item_name.color = new Color(__item_name.color.r, __item_name.color.g, __item_name.color.b,alpha);
            __item_staict.color = new Color(__item_staict.color.r,__item_staict.color.g,__item_staict.color.b, alpha);
            __item_count.color = new Color(__item_count.color.r,__item_count.color.g,__item_count.color.b,alpha);
            __item_bg.color = new Color(__item_bg.color.r,__item_bg.color.g, __item_bg.color.b,alpha);
            __item.color = new Color(__item.color.r,__item.color.g,__item.color.b, alpha);
            __item_frame.color = new Color(__item_frame.color.r,__item_frame.color.g,__item_frame.color.b, alpha);
            // The tip rises 50 UI units per second while it fades.
            rect.anchoredPosition3D += new Vector3(0, 50 * Time.deltaTime, 0);
        }
        else
        {
            OnLifeEnd();
        }
      
    }

    /// <summary>
    /// Only alpha is restored; the tip stays at the position it drifted to.
    /// </summary>
    void OnLifeEnd()
    {
        __item_name.color = new Color(__item_name.color.r, __item_name.color.g, __item_name.color.b, 1);
        __item_staict.color = new Color(__item_staict.color.r,__item_staict.color.g, __item_staict.color.b, 1);
        __item_count.color = new Color(__item_count.color.r,__item_count.color.g, __item_count.color.b, 1);
        __item_bg.color = new Color(__item_bg.color.r,__item_bg.color.g, __item_bg.color.b, 1);
        __item.color = new Color(__item.color.r,__item.color.g, __item.color.b, 1);
        __item_frame.color = new Color(__item_frame.color.r,__item_frame.color.g, __item_frame.color.b, 1);
        TipMgr.RecycleItemDropTip(this);
    }
}
