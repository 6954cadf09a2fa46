/*
 * Shows one valuable as a row in an infinite-scrolling list. The ValuablesItem struct pairs a
 * RefValuables record with its unlock state. ValuablesInfiniteItem renders a struct according to
 * that state. When the scroller recycles the row from one end to the other, the row asks the
 * owning ValuablesScorllRect for the data to show next, and it hides itself when none is left.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A default instance has Data null; the scroll rect returns that when no more items remain, and
/// the row treats it as empty.
/// </summary>
public struct ValuablesItem
{
    public RefValuables Data;
    public ValuablesItemType Type;
	
    public ValuablesItem(RefValuables _data, ValuablesItemType _type)
	{
        Data = _data;
	    Type = _type;
	}
}

public class ValuablesInfiniteItem : InfiniteItem {
    private Image imgIcon;
    private Image imgMask;
    private Image imgLock;
    private Image imgNull;
    private Text txtName;
    private Text txtDes;

    protected ValuablesScorllRect valuablesScrollView;

    private float recorderHeight;

    override protected void Awake()
    {
        base.Awake();
        imgIcon = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Icon/Img_Icon");
        imgMask = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Icon/Img_Mask");
        imgLock = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Icon/Img_Lock");
        imgNull = UGUITool.GetChildControl<Image>(this.gameObject, "Go_Icon/Img_Null");

        txtName = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Info/Txt_Name");
        txtDes = UGUITool.GetChildControl<Text>(this.gameObject, "Go_Info/Txt_Des");

        recorderHeight = mRect.rect.height;
        // The cast assumes the base scrollRect is a ValuablesScorllRect; any other type throws
        // InvalidCastException here.
        valuablesScrollView = (ValuablesScorllRect)scrollRect;
    }

    override protected void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// The name always comes from RefUniformItem with the same ID. The state picks which images
    /// show and which of three text keys becomes the description.
    /// </summary>
    public void InitInfo(ValuablesItem _info)
    {
        var _refUniformItem = RefUniformItem.GetRefdata(_info.Data.ID);
        txtName.text = GameMessage.GetLang(_refUniformItem.Name);

        // All four images are hidden first, so the switch only has to turn on what each state
        // needs. A reused row then keeps no images from its previous state.
        imgLock.gameObject.SetActive(false);
        imgIcon.gameObject.SetActive(false);
        imgMask.gameObject.SetActive(false);
        imgNull.gameObject.SetActive(false);

        string _descString = string.Empty;
        switch (_info.Type) {
            case ValuablesItemType.Unlock:
                imgIcon.gameObject.SetActive(true);
                RefIcon.SetSprite(imgIcon, _refUniformItem.Icon);
                _descString = _info.Data.UnlockTxt;
                break;
            case ValuablesItemType.NotUnlock:
                imgNull.gameObject.SetActive(true);
                _descString = _info.Data.NotUnlockTxt;
                break;
            // Ready-to-unlock shows the icon twice, plain and in the mask image, plus the lock
            // image.
            case ValuablesItemType.ReadyToUnlock:
                imgLock.gameObject.SetActive(true);
                imgIcon.gameObject.SetActive(true);
                imgMask.gameObject.SetActive(true);
                RefIcon.SetSprite(imgIcon, _refUniformItem.Icon);
                RefIcon.SetSprite(imgMask, _refUniformItem.Icon);
                _descString = _info.Data.ReadyToUnlockTxt;
                break;
            // Any other state leaves every image hidden and passes no description key from Data.
            default:
                break;

        }

        txtDes.text = GameMessage.GetLang(_descString);
    }

    /// <summary>
    /// Called when this row is moved from the top to the bottom; it takes the next item from the
    /// hidden tail of the list.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        var _itemValue = valuablesScrollView.GetNextItem();
        // Both a null Data and an ID of 0 count as empty, and the row is hidden instead of showing
        // stale content.
        if(_itemValue.Data != null && _itemValue.Data.ID != 0) {
            InitInfo(_itemValue);
            gameObject.SetActive(true);
        }  else {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The reverse move, bottom to top, takes the last item from the hidden head of the list.
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        var _itemValue = valuablesScrollView.GetLastItem();
        if (_itemValue.Data != null && _itemValue.Data.ID != 0) {
            InitInfo(_itemValue);
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }
    }
}
