/*
 * One selectable icon for a compose item. It shows the compose target, shows a red point when the
 * item is complete, and has a selected mark that callers toggle. A click is always reported
 * through UIRootTwoD. It is then ignored if this icon's index equals RobBiz.selIcon; otherwise a
 * sound plays and the item id and index go to RobBiz.itemOnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RobIconItem : MonoBehaviour, IPointerClickHandler
{
    private Image redImg;
    private Image imgSelected;
    private ItemSlotCtrl sc;
    private RobBiz winBiz;
    private Reward r;
    private int itemId;
    private int index;

    /// <summary>
    /// The slot shows the compose target id, while the click reports GetItemID.
    /// </summary>
    public void init(RobBiz biz, RobComposeItemModel model, int index)
    {
        UiComPonentInit();
        r.ItemId = model.GetComposeID;
        r.Count = 1;
        sc.Init(r).ShowToolTip(false);
        showRedImg(model.IsComplete);
        winBiz = biz;
        itemId = model.GetItemID;
        this.index = index;
    }

    /// <summary>
    /// Components are looked up once and the Reward is reused, so init can run again on a reused
    /// icon.
    /// </summary>
    void UiComPonentInit()
    {
        if (!sc)
        {
            sc = this.transform.GetComponent<ItemSlotCtrl>();
        }
        if (!redImg)
        {
            redImg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_RedPoint");
        }
        if (!imgSelected)
        {
            imgSelected = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Selected");
        }
        if (r == null)
        {
            r = new Reward();
        }
    }

    public void SetSelVisible(bool visible)
    {
        imgSelected.gameObject.SetActive(visible);
    }

    public void showRedImg(bool isComplete)
    {
        if (isComplete)
        {
            redImg.gameObject.SetActive(true);
        }
        else
        {
            redImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The interaction report comes before the selection check, so clicks on the selected icon are
    /// reported too.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(this.gameObject);
        if (winBiz.selIcon == index)
            return;
        FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_generic", transform.position);
        winBiz.itemOnClick(itemId, index);
    }
}
