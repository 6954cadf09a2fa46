using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One item cell: background and frame by the item's quality, icon, name and count. Init sets the
/// item and puts the display switches back to their defaults (count shown above one, name shown,
/// tooltip on); the Show* calls change them and return the cell, so they chain after Init.
/// Holding the cell shows the item's tooltip while the tooltip is on; a click passes the cell's
/// reward to ItemEvent.
/// </summary>
[DisallowMultipleComponent]
public class ItemSlotCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// Seconds PlayAnimation takes to grow the cell from nothing to full size.
    /// </summary>
    private const float SHOW_TIME = 0.2f;

    public Text txtCount;

    /// <summary>
    /// Called with the cell's reward when the cell is clicked.
    /// </summary>
    public Action<Reward> ItemEvent;

    private Image imgBg;
    private Image imgIcon;
    private Image imgFrame;
    private Text txtName;
    private bool isBound;

    private Reward reward;
    private bool showCount = true;
    private bool showCountAlways;
    private bool showName = true;
    private bool showToolTip = true;
    private bool toolTipOpen;

    private void Awake()
    {
        Bind();
    }

    private void Bind()
    {
        if (isBound)
        {
            return;
        }
        isBound = true;
        imgBg = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemBg");
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemIcon");
        imgFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        if (txtCount == null)
        {
            txtCount = UGUITool.GetChildControl<Text>(gameObject, "Txt_Count");
        }
    }

    public ItemSlotCtrl Init(int _itemId, int _count = 1)
    {
        return Init(new Reward(_itemId, 0, _count));
    }

    public ItemSlotCtrl Init(Reward _reward)
    {
        Bind();
        reward = _reward;
        showCount = true;
        showCountAlways = false;
        showName = true;
        showToolTip = true;

        RefUniformItem itemRef = RefUniformItem.GetRefdata(_reward.ItemId);
        int quality = Mathf.Clamp(itemRef.Quality, 0, Constant.itemBgKeySet.Length - 1);
        RefIcon.SetSprite(imgBg, Constant.itemBgKeySet[quality]);
        RefIcon.SetSprite(imgIcon, itemRef.Icon);
        RefIcon.SetSprite(imgFrame, (ItemFrameType)itemRef.FrameType == ItemFrameType.Shard
            ? Constant.itemShardFrameKeySet[quality]
            : Constant.itemFrameKeySet[quality]);
        txtName.text = GameMessage.GetLang(itemRef.Name);
        txtName.color = Constant.QualityColor[quality];
        txtCount.text = _reward.Count.ToString();
        Refresh();
        return this;
    }

    /// <summary>
    /// With false the count is never shown; with true it is shown when above one (or always, see
    /// ShowCountAlways).
    /// </summary>
    public ItemSlotCtrl ShowCount(bool _show)
    {
        showCount = _show;
        Refresh();
        return this;
    }

    /// <summary>
    /// With true the count is shown whatever it is, one and zero included.
    /// </summary>
    public ItemSlotCtrl ShowCountAlways(bool _show)
    {
        showCountAlways = _show;
        if (_show)
        {
            showCount = true;
        }
        Refresh();
        return this;
    }

    public ItemSlotCtrl ShowName(bool _show)
    {
        showName = _show;
        Refresh();
        return this;
    }

    /// <summary>
    /// Whether holding the cell shows the item's tooltip.
    /// </summary>
    public ItemSlotCtrl ShowToolTip(bool _show = true)
    {
        showToolTip = _show;
        if (!_show)
        {
            CloseToolTip();
        }
        return this;
    }

    /// <summary>
    /// Grows the cell from nothing to full size, as rewards pop in.
    /// </summary>
    public void PlayAnimation()
    {
        StopCoroutine("Co_Show");
        StartCoroutine("Co_Show");
    }

    private IEnumerator Co_Show()
    {
        float time = 0f;
        transform.localScale = Vector3.zero;
        while (time < SHOW_TIME)
        {
            time += Time.deltaTime;
            // Overshoots a little past full size on the way, then settles at one.
            float t = Mathf.Clamp01(time / SHOW_TIME);
            float scale = t < 0.7f ? Mathf.Lerp(0f, 1.15f, t / 0.7f) : Mathf.Lerp(1.15f, 1f, (t - 0.7f) / 0.3f);
            transform.localScale = Vector3.one * scale;
            yield return null;
        }
        transform.localScale = Vector3.one;
    }

    private void Refresh()
    {
        if (reward == null)
        {
            return;
        }
        txtCount.gameObject.SetActive(showCount && (showCountAlways || reward.Count > 1));
        txtName.gameObject.SetActive(showName);
    }

    public void OnPointerDown(PointerEventData _eventData)
    {
        if (!showToolTip || reward == null || reward.ItemId <= 0)
        {
            return;
        }
        toolTipOpen = true;
        if (RefUniformItem.GetRefdata(reward.ItemId).ItemType == ItemType.Equip)
        {
            GameMessage.OpenEquipToolTip(reward.ItemId);
        }
        else
        {
            GameMessage.OpenPressTips(reward.ItemId);
        }
    }

    public void OnPointerUp(PointerEventData _eventData)
    {
        CloseToolTip();
    }

    public void OnPointerClick(PointerEventData _eventData)
    {
        if (ItemEvent != null && reward != null)
        {
            ItemEvent(reward);
        }
    }

    private void CloseToolTip()
    {
        if (toolTipOpen)
        {
            toolTipOpen = false;
            GameMessage.CloseEquipToolTip();
            GameMessage.ClosePressTips();
        }
    }

    private void OnDisable()
    {
        CloseToolTip();
    }
}
