/*
 * Shows one slot for a single item (GenID) with a count of how many the player can still place,
 * and handles clicks that place one or open the window showing where to get it. The count lives in
 * the reactive property GenNum, whose subscription repaints the number text on every change.
 * ItemManager events move the count: auto-use takes one away, unloading gives one back up to the
 * owned total, and a resource purchase recomputes it from owned minus already placed. Awake wires
 * these handlers and OnDestroy removes them; InitInfo must be called to set the item and its
 * icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class Go_EquipGenItem : MonoBehaviour
{

    public Image Img_ItemBg;
    public Image Img_ItemIcon;
    public Image Img_ItemFrame;
    public Text Text_Num;
    public Button ItemBg;
    /// <summary>
    /// Count just before the last local change; ShowGenNum compares against it, e.g. 5 going to 4
    /// leaves OldNum 5 &gt; 4 and plays the pop animation.
    /// </summary>
    private int OldNum = 0;
    /// <summary>
    /// Item id this slot tracks; stays 16 until InitInfo replaces it.
    /// </summary>
    private int GenID=16;


    public ReactiveProperty<int> GenNum = new ReactiveProperty<int>(0);

    private List<System.IDisposable> subscribe = new List<System.IDisposable>();

    void Awake()
    {
        ItemBg.onClick.AddListener(OnClickItem);
        // A UniRx ReactiveProperty pushes its current value on subscribe, so the text is drawn
        // once straight away with the starting 0.
        subscribe.Add(GenNum.Subscribe(x => 
        {
            ShowGenNum(x);
        }));
        Singleton<ItemManager>.Instance.ItemUnloadGen += ChaneGenNum;
        Singleton<ItemManager>.Instance.ItemAutoGen += AutoNum;
        Singleton<ItemManager>.Instance.EquSlotStarSucceed += PlayStarSucceed;
        MsgSender.RegisterMsg(SendType.ResourceBuyReturn, Refresh);
    }

    public void InitInfo(int _start)
    {
        GenID = _start;
        GenNum.Value = Singleton<ItemManager>.Instance.GetItemNum(_start);
        RefUniformItem Item = RefUniformItem.GetRefdata(_start);
        RefIcon.SetSprite(Img_ItemIcon, Item.Icon);
        RefIcon.SetSprite(Img_ItemBg, string.Format("equipQualityBG_{0}", Item.Quality));
        RefIcon.SetSprite(Img_ItemFrame, string.Format("equipQualityFrame_{0}", Item.Quality));
    }

    void Refresh(params object[] _objs)
    {
        // Available count is owned minus already in slots, e.g. 7 owned and 2 placed shows 5.
        GenNum.Value = Singleton<ItemManager>.Instance.GetItemNum(GenID) - Singleton<ItemManager>.Instance.SlotHaveNum(GenID);
    }

    void AutoNum(int _vale)
    {
        // Reacts only to this slot's item and never lets the count go below zero.
        if (_vale == GenID && GenNum.Value > 0)
        {
            OldNum = GenNum.Value;
            GenNum.Value -=1;
        }
    }

    void ChaneGenNum(int _vale)
    {
        // Returning a placed item can raise the count at most to the total owned.
        if (_vale == GenID && GenNum.Value < Singleton<ItemManager>.Instance.GetItemNum(GenID))
        {
            OldNum = GenNum.Value;
            GenNum.Value +=1;
        } 
    }

    void ShowGenNum(int _vale)
    {
        // Red at zero, green otherwise; values above 999, such as 1200, show as "999+".
        Text_Num.color = (_vale == 0 ? Constant.CatColorRed : Constant.CatColorGreen);
        Text_Num.text = _vale <= 999 ? _vale.ToString() : "999+";
        // OldNum is not reset after use, so a later Refresh that lands below it also triggers the
        // animation.
        if (OldNum > _vale)
        {
            AnimEffect();
        }
    }

    void AnimEffect()
    {
        // Text jumps to 1.5 times its size, then iTween shrinks it back to normal over 0.2
        // seconds.
        Text_Num.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(Text_Num.gameObject, Vector3.one, 0.2f);
    }
    
    public void StopEffect()
    {
       // Stops the looping effect that DelayPlay starts on this object.
       Singleton<SFXPlay>.Instance.Stop(gameObject, "E_UI_SoulCraftStrength_7");
    }

    void OnClickItem()
    {
        if (GenNum.Value <= 0)
        {
            // The item id is handed over through a static field before the window opens.
            ItemAcquiringWayWin.ItemId = GenID;     
            Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin", null, null);
        }
        else
        {
            if (Singleton<ItemManager>.Instance.IsCanSet() == false)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("EnhanceStoneFullTip"), 200, 1);
                return;
            }
            
            // No placement once StarFate has reached 1.
            if (Singleton<ItemManager>.Instance.StarFate.Value >= 1f)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("EnhanceSuccessMaxTip"), 200, 1);
                return;
            }
            
            // OldNum is set before the decrement so ShowGenNum, run by the value change, sees the
            // drop and animates.
            OldNum = GenNum.Value;
            GenNum.Value -= 1;
            Singleton<ItemManager>.Instance.SettingGen(GenID);
        }
    }

    void OnDestroy()
	{
        // Undoes every registration made in Awake so the singletons no longer call into this
        // destroyed object.
        DisposeSubscribe();
        ItemBg.onClick.RemoveAllListeners();
        Singleton<ItemManager>.Instance.ItemUnloadGen -= ChaneGenNum;
        Singleton<ItemManager>.Instance.ItemAutoGen -= AutoNum;
        Singleton<ItemManager>.Instance.EquSlotStarSucceed -= PlayStarSucceed;
        MsgSender.UnregisterMsg(SendType.ResourceBuyReturn, Refresh);
    }

    void DisposeSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
    
    private void PlayStarSucceed()
    {
        // Plays the effect only when IspairGen is true for this item and the StarUpAutoRefill
        // setting is on.
        if (Singleton<ItemManager>.Instance.IspairGen(GenID))
        {
            if (RefGeneral.GetBoolValue("StarUpAutoRefill", false))
            {
                // Started by name as a string, so renaming DelayPlay breaks this call without a
                // compile error.
                StartCoroutine("DelayPlay");
            }
        }
    }

    private IEnumerator DelayPlay()
    {
        yield return new WaitForSeconds(1.2f);
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_7", 1, true);
    }
}
