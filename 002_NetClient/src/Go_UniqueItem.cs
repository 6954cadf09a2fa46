/*
 * Drives one material slot showing owned over required count and an add button that opens the
 * item's acquisition window. It also plays a timed flying effect. InitInfo binds an item, cost and
 * star count. Refresh re-reads the owned count whenever ItemManager raises ItemStackChangeEvent.
 * An itemID of 0 marks the slot as unbound: Refresh and PlayEffect then do nothing, and SetItem
 * sets that state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Go_UniqueItem : MonoBehaviour
{
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    private Text Txt_Num;
    private Button Btn_Add;
    private Image ImageBtn_Add;
    /// <summary>
    /// The final effect in FlyEffect plays on this object, so it must be assigned before an effect
    /// runs.
    /// </summary>
    public GameObject goPoint2;

    private int itemID;
    private int itemcost;
    private int star;
    private GameObject centreHero;
    /// <summary>
    /// Used twice: each spawned effect takes this long to travel the path, and FlyEffect waits this
    /// long before its final effect.
    /// </summary>
    public float HideTime;
    public float StarTime;
    private Actor actor;
    private Camera showCamera;
    /// <summary>
    /// Every effect spawned by DelayEffect is stored here so StopEffect can stop it.
    /// </summary>
    private List<EffectCtrl> EffectList = new List<EffectCtrl>();
    public List<Vector3> path=new List<Vector3>();
    void Awake()
    {
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        Btn_Add = gameObject.GetComponent<Button>();
        ImageBtn_Add = UGUITool.GetChildControl<Image>(gameObject, "Btn_Add");
        Btn_Add.onClick.AddListener(BtnAddOn_Click);
        // The subscription is removed in OnDestroy so ItemManager does not keep calling a
        // destroyed slot.
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += Refresh;
    }
    void OnDestroy()
    {
        Btn_Add.onClick.RemoveAllListeners();
        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= Refresh;
    }
    public void Refresh(ItemStack _itemStack)
    {
        if (itemID == 0)
        {
            return;
        }
        int _num = Singleton<ItemManager>.Instance.GetItemNum(itemID);
        Txt_Num.text = string.Format("{0}/{1}", _num.ToString(), itemcost);
        Txt_Num.color = itemcost <= _num ? Constant.CatColorWhite : Constant.CatColorRed;
        // Owning 3 of 5 shows "3/5" in red with the add icon; owning 5 or more turns it white and
        // hides the icon.
        ImageBtn_Add.gameObject.SetActive(itemcost > _num);
    }
    public void SetItem()
    {
        itemID = 0;
    }
    public void InitInfo(int _itemID, int _itemConst,int _star)
    {
        star = _star;
        itemID = _itemID;
        itemcost = _itemConst;
        RefUniformItem _item = RefUniformItem.GetRefdata(_itemID);
        RefIcon.SetSprite(Img_Icon, _item.Icon);
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", _item.Quality));
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", _item.Quality));
        int _num = Singleton<ItemManager>.Instance.GetItemNum(_itemID);
        Txt_Num.text = string.Format("{0}/{1}", _num.ToString(), _itemConst);
        Txt_Num.color = _itemConst <= _num ? Constant.CatColorWhite : Constant.CatColorRed;
        ImageBtn_Add.gameObject.SetActive(_itemConst > _num);
    }
    public void PlayEffect(GameObject _go)
    {
        if (itemID != 0)
        {
            centreHero = _go;
            // Starts the coroutine by name, so each call adds another running FlyEffect.
            StartCoroutine("FlyEffect");
        }
    }
    public void StopEffect()
    {
        for (int i = 0; i < EffectList.Count; i++)
        {
            Singleton<SFXPlay>.Instance.StopSfx(EffectList[i]);
        }
        EffectList.Clear();
    }
    public void Init(GameObject _go)
    {
        // Moves the object linearly along the public path list over HideTime seconds using iTween.
        iTween.MoveTo(_go, iTween.Hash("path", path.ToArray(), "time", HideTime, "easetype", iTween.EaseType.linear));
    }
    IEnumerator FlyEffect()
    {
        yield return new WaitForSeconds(StarTime);
        Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_1");
        // Total run time is StarTime + 0.2 × star + HideTime: StarTime 0.5, star 3 and HideTime 1
        // give 2.1 seconds. A star of 0 spawns no flying effects.
        for (int i = 0; i < star; i++)
        {
            DelayEffect();
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(HideTime);
        Singleton<SFXPlay>.Instance.PlayUIEffect(goPoint2, "E_UI_SoulCraftStrength_6");
        StopEffect();
    }
    void DelayEffect()
    {
        EffectCtrl _ctrl = Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Frame.gameObject, "E_UI_SoulCraftStrength_2");
        EffectList.Add(_ctrl);
        this.Init(_ctrl.gameObject);
    }

    Vector3 GetHeroPosition()
    {
        actor = HeroInfoWin.GetShowHero();
        if (actor != null)
        {
            // Converts the hero's weapon position to UGUI coordinates through the exhibition
            // camera, or gives Vector3.zero when no hero is shown.
            return UI3DWidgetManager.WorldToUgui(actor.WeaponRender.transform.position, GetHeroShowCamera());
        }
        else
        {
            return Vector3.zero;
        }
    }
    Camera GetHeroShowCamera()
    {
        if (showCamera==null)
        {
            // The camera is found once and then cached.
            showCamera = GameObject.Find("HeroExhibition/HeroCamera").GetComponent<Camera>();
        }
        return showCamera;
    }
    void BtnAddOn_Click()
    {
        // The window reads the item from this static field, so it is set before the window opens.
        ItemAcquiringWayWin.ItemId = itemID;
        Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
    }


}
