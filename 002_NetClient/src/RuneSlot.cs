/*
 * Drives one rune slot button on the rune promotion screen. Each instance is built for a slot
 * index, finds its child images under a path built from that index, and gets the RuneSlotRing on
 * its button. RefreshUI picks one of four looks: max rank (icon from the rank table), locked (no
 * rune), not inlaid (grey icon with ownership tips) and inlaid (filled or animated rings). Calling
 * Initialize subscribes to item changes and DoDestroy undoes that and the slot subscription, so
 * the two calls must be paired. Clicking a slot records its index and rune in static fields and
 * opens RuneOperationWin.
 */
using System;
using static HeroModule;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;

public class RuneSlot
{
	/// <summary>
	/// Shared by all slots: it holds the index of the slot clicked last, written in OnClicked just
	/// before RuneOperationWin opens.
	/// </summary>
	public static byte SelectedRuneIndex;
	private GameObject __Root;
	private int __RuneID;
	private byte __Index;
	private BoHeroInfoStruct __Hero;
	public Button __Btn_Rune;
	private Image __Img_Rune;
    private ImageEffect __Img_Rune_Effect;
    private Image Img_Mask;
	private Image __Img_Tip;
    private Image __Img_Tipblue;
    private Image __Img_Lock;
    private Image __Img_LockBG;
    private Image __arrow;
	/// <summary>
	/// Subscription to slot changes; RefreshUI disposes and replaces it on each call so only one
	/// stays live per slot.
	/// </summary>
	private IDisposable __Disposable;

    public RuneSlotRing __RuneSlotRing;
    private List<Image> AllRuneRing;
    public EffectCtrl EffectRun;

    /// <summary>
    /// When true, a slot change waits about two seconds (see ChangHlod) before the refresh instead
    /// of refreshing at once.
    /// </summary>
    public bool IsAllChane=false;
    private float time=0;
    public RuneSlot(GameObject _parent, byte _index, List<Image> _allRuneRing)
    {
        __Root = _parent;
        __Index = _index;
        AllRuneRing = _allRuneRing;
        // The index is written into the path, e.g. index 2 gives "Btn_Rune2_Slot", so the prefab
        // needs one such node per slot index.
        __Btn_Rune = UGUITool.GetChildControl<Button>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot", _index));
        __Img_Rune = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Rune", _index));
        __Img_Rune_Effect = __Img_Rune.GetComponent<ImageEffect>();
        __Img_Tip = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Tip", _index));
        __Img_Tipblue= UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Tipblue", _index));
        __Img_Lock = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Lock", _index));
        __Img_LockBG = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_LockBG", _index));
        __arrow = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Arrow", _index));
        Img_Mask = UGUITool.GetChildControl<Image>(__Root, string.Format("Go_RunePromote/Go_Rune/Go_RuneSlots/Btn_Rune{0}_Slot/Img_Mask", _index));
        // The ring component comes from the button object itself; RefreshUI and PlayEffect rely on
        // it being there.
        __RuneSlotRing = __Btn_Rune.GetComponent<RuneSlotRing>();
    }

    /// <summary>
    /// Plays the looping effect only when a rune is actually inlaid in this slot (slot rune id not
    /// 0) and turns it about Z by the ring's Effectz angle.
    /// </summary>
    public void PlayEffect()
    {
        int runeId = BizRune.GetRuneIdAtSlot(__Index);
        if (runeId != 0)
        {
            EffectRun = Singleton<SFXPlay>.Instance.PlayUIEffect(__Btn_Rune.gameObject, "E_UI_RunePromote_7", 1, true);
            EffectRun.transform.eulerAngles = new Vector3(0,0, __RuneSlotRing.Effectz);
        }
    }

    private void ClearRing()
    {
        for (int i = 0; i < AllRuneRing.Count; i++)
        {
            AllRuneRing[i].fillAmount = 0;
        }
    }
    /// <summary>
    /// Must be balanced by DoDestroy, which removes this same handler from ItemStackChangeEvent.
    /// </summary>
    public void Initialize()
    {
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemRuneOrRuneShardChanged;
    }

	/// <summary>
	/// Every indicator is first hidden and the button made clickable, so each branch below only
	/// turns on what its state needs.
	/// </summary>
	public void RefreshUI(bool _isSetting=false, bool _isEffectCircleChang=false)
	{
        int heroID = BizHero.GetCurrentHero();
        __Hero = BizHero.GetBoHeroData(heroID);
        __Img_Tip.gameObject.SetActive(false);
        __Img_Tipblue.gameObject.SetActive(false);
        __Img_Lock.gameObject.SetActive(false);
        __Img_LockBG.gameObject.SetActive(false);
        Img_Mask.gameObject.SetActive(false);
        __Btn_Rune.interactable = true;
        // At max rank the icon comes from the rank table row for MaxHeroRankLevel - 1, indexed by
        // slot, and the method returns early without renewing the slot subscription.
        if (__Hero.rankLevel == RefGeneral.GetIntValue("MaxHeroRankLevel"))
        {
            __Img_Rune.gameObject.SetActive(true);
            RefRankInfo rankInfo = RefRankInfo.GetRefData(heroID, RefGeneral.GetIntValue("MaxHeroRankLevel")-1);
            RefUniformItem refUniformItem = RefUniformItem.GetRefdata(rankInfo.RuneID[__Index]);
            if (!string.IsNullOrEmpty(refUniformItem.Icon))
            {
                RefIcon.SetSprite(__Img_Rune, refUniformItem.Icon);
            }
            __Img_Rune_Effect.EndGray();
            __Btn_Rune.onClick.RemoveAllListeners();
            __Btn_Rune.onClick.AddListener(OnClicked);
            return;
        }
        int runeId = BizRune.GetRuneId(__Index);
        // A rune id of 0 means the slot has no rune assigned yet, shown as locked with the arrow
        // hidden.
        if (runeId == 0)
        {
            __Img_Rune.gameObject.SetActive(false);
            __Img_Lock.gameObject.SetActive(true);
            __Img_LockBG.gameObject.SetActive(true);
            __arrow.gameObject.SetActive(false);
        }
        else
        {
            __Img_Rune.gameObject.SetActive(true);
            RefUniformItem refUniformItem = RefUniformItem.GetRefdata(runeId);
            if (!string.IsNullOrEmpty(refUniformItem.Icon))
            {
                RefIcon.SetSprite(__Img_Rune, refUniformItem.Icon);
            }
            int runeIdAtSlot = BizRune.GetRuneIdAtSlot(__Index);
            // Slot rune id 0 means the rune is assigned but not inlaid: the icon is greyed and
            // masked, a red tip shows if it is owned and can be inlaid, a blue tip if owned but
            // not yet inlaid-able.
            if(runeIdAtSlot==0)
            {
                __Img_Rune_Effect.BeginGray();
                __arrow.gameObject.SetActive(false);
                Img_Mask.gameObject.SetActive(true);
                if (BizRune.HasRune(runeId))
                {
                    if (BizRune.IsRuneCanInlay(runeId))
                    {
                        __Img_Tip.gameObject.SetActive(true);
                    }
                    else
                    {
                        __Img_Tipblue.gameObject.SetActive(true);
                    }
                        
                }
                else
                {
                    __Img_Tip.gameObject.SetActive(false);
                    __Img_Tipblue.gameObject.SetActive(false);
                }
            }
            else
            {
                // With _isSetting the rings animate and a GradualePlayEffectCircleChang message is
                // sent; otherwise every ring is set full at once with no animation.
                if(_isSetting)
                {
                    for (int i = 0; i < __RuneSlotRing.Ringlist.Count; i++)
                    {
                        __RuneSlotRing.RingChane();
                    }
                    MsgSender.SendMsg(SendType.GradualePlayEffectCircleChang);
                    
                                        
                }
                else
                {
                    for (int i = 0; i < __RuneSlotRing.Ringlist.Count; i++)
                    {
                        __RuneSlotRing.Ringlist[i].fillAmount =1;
                    }
                    
                }
                

                __Img_Rune_Effect.EndGray();
                __arrow.gameObject.SetActive(true);
            }
        }

        // The old subscription is disposed before subscribing again, so repeated refreshes do not
        // pile up handlers.
        if (__Disposable != null)
			__Disposable.Dispose();
		__Disposable = BizHero.SubscribeRuneSlot(On_RuneSlotIds_Changed);
		__Btn_Rune.onClick.RemoveAllListeners();
		__Btn_Rune.onClick.AddListener(OnClicked);
	}

    private void OnClicked()
    {
        int runeId = BizRune.GetRuneId(__Index);
        // Below max rank, an empty slot only shows the unlock tip and opens nothing.
        if (runeId == 0 && __Hero.rankLevel < RefGeneral.GetIntValue("MaxHeroRankLevel"))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("RuneSlotUnlock"), 200, 1);
            return;
        }
        int runeIdAtSlot = BizRune.GetRuneIdAtSlot(__Index);
        // At max rank the rune id is replaced by the item id from the rank table row for
        // MaxHeroRankLevel - 1 at this slot.
        if (__Hero.rankLevel >= RefGeneral.GetIntValue("MaxHeroRankLevel"))
        {
            RefRankInfo rankInfo = RefRankInfo.GetRefData(__Hero.id, RefGeneral.GetIntValue("MaxHeroRankLevel")-1);
            RefUniformItem refUniformItem = RefUniformItem.GetRefdata(rankInfo.RuneID[__Index]);
            runeIdAtSlot = runeId = refUniformItem.ItemID;
        }
        // These static values are set before OpenWindow, so they are already in place when
        // RuneOperationWin opens.
        SelectedRuneIndex = __Index;
        RuneOperationWin.RuneId = runeId;
        RuneOperationWin.OperationType = RuneOperationType.Operation;
        Singleton<UIWindowController>.Instance.OpenWindow("RuneOperationWin", null, null);
    }

    private void On_RuneSlotIds_Changed(UniRx.CollectionReplaceEvent<int> value)
    {
        // Every slot receives every replace event; each acts only on the event for its own index.
        if (value.Index != __Index)
            return;
        if(IsAllChane)
        {
            time = 0;
            // Resets the clock and registers ChangHlod per tick, which delays the refresh rather
            // than running it now.
            GameTimer.Instance.UpdateCallBack.Add(ChangHlod);
        }
        else
        {
            RefreshUI(true);
        }
        
    }

    private void ChangHlod(float _time)
    {
        time += _time;
        // The check is strictly greater than 2, e.g. with steps of 0.5 the refresh runs on the
        // fifth call (2.5), not the fourth (2.0); the callback is then removed and the flag
        // cleared.
        if (time > 2)
        {
            RefreshUI(true);
            GameTimer.Instance.UpdateCallBack.Del (ChangHlod);
            IsAllChane =false;
        }
    }
    private void OnItemRuneOrRuneShardChanged(ItemStack item)
	{
		// Only rune and rune-shard stack changes trigger a refresh, and that refresh uses no
		// animation.
		if (item.Item.UniformRefdata.ItemType == ItemType.Rune || item.Item.UniformRefdata.ItemType == ItemType.RuneShard)
		{
			int runeId = BizRune.GetRuneId(__Index);
			RefreshUI();
		}
	}
	/// <summary>
	/// Undoes RefreshUI's slot subscription, the click listener and Initialize's item-event
	/// handler.
	/// </summary>
	public void DoDestroy()
	{
		if(__Disposable != null)
			__Disposable.Dispose();
		__Btn_Rune.onClick.RemoveAllListeners();
        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemRuneOrRuneShardChanged;
    }
}
