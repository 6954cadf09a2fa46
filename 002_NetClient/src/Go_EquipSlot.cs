/*
 * Shows one equipment slot whose item ID lives in a reactive property, so any change redraws the
 * icon through Initinfo. A non-zero ID also adds that item's success rate to ItemManager's
 * StarFate. Clicking the slot asks ItemManager to unload the item and clears the slot.
 * Star-upgrade fail and success events from ItemManager play an effect only while the slot holds
 * an item. These handlers are subscribed in Awake and removed in OnDestroy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

public class Go_EquipSlot : MonoBehaviour
{
    [NonSerialized]
    public ReactiveProperty<ushort> SlotItem = new ReactiveProperty<ushort>();
    public int SlotID;

    private Image imgItemQualityFrame;
    private Image imgItemIcon;
    private Image imgItemquality;

    public Button EquipSlotBtn;

    private List<IDisposable> subscribe = new List<IDisposable>();

    private void Awake()
    {
        imgItemquality = UGUITool.GetChildControl<Image>(gameObject, "Img_Itemquality");
        imgItemIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemIcon");

        EquipSlotBtn.onClick.AddListener(OnSlotUnload);

        // UniRx's ReactiveProperty sends its current value on subscribe, so Initinfo(0) runs here
        // and hides the empty icon. Setting the same ID again sends nothing.
        subscribe.Add(SlotItem.Subscribe((x) =>
        {
            Initinfo(x);
        }));

        Singleton<ItemManager>.Instance.EquSlotStarFaild += PlayFailEffect;
        Singleton<ItemManager>.Instance.EquSlotStarSucceed += PlayStarSucceed;
    }

    void OnSlotUnload()
    {
        //卸载装备
        if (SlotItem.Value == 0)
            return;

        //请求服务器卸下装备
        Singleton<ItemManager>.Instance.UnloadGen(SlotItem.Value);
        // Clearing to 0 runs Initinfo(0), which only hides the icon and leaves StarFate as it is.
        SlotItem.Value = 0;
    }

    private void OnDestroy()
    {
        DisposeSubscribe();
        EquipSlotBtn.onClick.RemoveAllListeners();

        Singleton<ItemManager>.Instance.EquSlotStarFaild -= PlayFailEffect;
        Singleton<ItemManager>.Instance.EquSlotStarSucceed -= PlayStarSucceed;
    }

    private void DisposeSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    public void InitEffect()
    {
        Singleton<SFXPlay>.Instance.Stop(gameObject, "E_UI_SoulCraftStrength_5");
        Singleton<SFXPlay>.Instance.Stop(gameObject, "E_UI_SoulCraftStrength_6");
    }

    public void Initinfo(int _SlotItemID)
    {
        if (_SlotItemID == 0)
        {
            imgItemIcon.gameObject.SetActive(false);
        }
        else
        {
            RefUniformItem _uniformItem = RefUniformItem.GetRefdata(_SlotItemID);
            RefIcon.SetSprite(imgItemIcon, _uniformItem.Icon);
            imgItemIcon.gameObject.SetActive(true);

            // The icon starts at 1.5 scale and AnimEffect shrinks it to 0.8 over 0.2 s.
            imgItemIcon.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 0);
            AnimEffect();
            //重新计算成功率
            RefEquipUpgrade _refdata = RefEquipUpgrade.GetRefData(Singleton<ItemManager>.Instance.NextStar, Singleton<ItemManager>.Instance.NextPphase);
            // The ID is offset by 16 to index SuccessRate, so item 18 adds SuccessRate[2].
            Singleton<ItemManager>.Instance.StarFate.Value += _refdata.SuccessRate[_SlotItemID - 16];

        }
    }

    private void AnimEffect()
    {
        iTween.ScaleTo(imgItemIcon.gameObject, Vector3.one * 0.8f, 0.2f);
    }

    void PlayFailEffect()
    {
        // An empty slot shows no effect.
        if (SlotItem.Value != 0)
           Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_5", 1, true, WindowType.Flag, 0);
    }

    void PlayStarSucceed()
    {
        if (SlotItem.Value != 0)
            Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_6", 1, true, WindowType.Flag, 0);
    }
}
