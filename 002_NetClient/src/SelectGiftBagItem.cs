/*
 * Draws one option of a pick-one gift bag and keeps its highlight in step with the shared
 * SelectGiftBagBiz. Init reads the option at its index and draws the icon, name and selected
 * state. It then subscribes to itemSelectedEvent and binds the button. A click only asks the biz
 * to select, and the highlight changes when the biz raises the event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelectGiftBagItem : MonoBehaviour
{
    public ItemSlotCtrl itemSlot;

    public Text txtName;

    public Image imgBg;

    public Image imgSelectedSign;

    public Button btnSelect;

    private SelectGiftBagBiz biz;

    private int index;

    public void Init(int _index, SelectGiftBagBiz _biz)
    {
        index = _index;
        biz = _biz;
        RewardStruct optionalItemByIndex = biz.GetOptionalItemByIndex(index);
        DrawItemInfo(optionalItemByIndex.Id, optionalItemByIndex.Count);
        DrawSelectedState(index == biz.selectedItemIndex);
        // Unsubscribing before subscribing means repeated Init calls on a reused row leave exactly
        // one handler.
        biz.itemSelectedEvent -= OnSelectedItemChange;
        biz.itemSelectedEvent += OnSelectedItemChange;
        btnSelect.onClick.RemoveAllListeners();
        btnSelect.onClick.AddListener(BtnSelect_OnClick);
    }

    /// <summary>
    /// Stops updates while hidden. Re-enabling does not resubscribe, so Init must run again.
    /// </summary>
    private void OnDisable()
    {
        if (biz != null)
        {
            biz.itemSelectedEvent -= OnSelectedItemChange;
        }
    }

    private void DrawItemInfo(int _id, int _count)
    {
        try
        {
            itemSlot.Init(_id, _count);
            RefUniformItem refdata = RefUniformItem.GetRefdata(_id);
            txtName.text = GameMessage.GetLang(refdata.Name);
        }
        catch (Exception arg)
        {
            CatDebugger.Log($"异常：{arg}");
        }
    }

    private void DrawSelectedState(bool _selected)
    {
        try
        {
            // Swaps between the selected and normal backgrounds. Errors are logged, so one bad row
            // does not break the list.
            RefIcon.SetSprite(imgBg, (!_selected) ? "StationCandidateNormalBG" : "StationCandidateSelectedBG");
            imgSelectedSign.gameObject.SetActive(_selected);
        }
        catch (Exception arg)
        {
            CatDebugger.Log($"异常：{arg}");
        }
    }

    private void OnSelectedItemChange()
    {
        // Runs for every row on each selection change, so the old choice un-highlights while the
        // new one highlights.
        DrawSelectedState(biz.selectedItemIndex == index);
    }

    private void BtnSelect_OnClick()
    {
        biz.TrySelectItem(index);
    }
}
