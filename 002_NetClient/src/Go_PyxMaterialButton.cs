/*
 * Runs one material slot of the SoulCraftStrengthWin window. Init caches the child images and
 * wires the click. DrawItem fills the slot from an encoded value, and RemoveItem empties it and
 * asks the parent to recompute experience. Id and isAddItem are the slot's state: clicking a
 * filled slot drops Id from ItemManager's selected material list and empties the slot, and
 * clicking an empty slot opens the materials window. ShowEffect plays the add effects only while
 * the slot is filled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Go_PyxMaterialButton : MonoBehaviour
{
    private SoulCraftStrengthWin parent;
    private Button Btn_Item;
    private Image Img_ItemIcon;     // 兵魂Icon
    private Image Img_ItemFrame;    // 材料背景框
    private Image Img_Bg;    
    private Image Img_Add;          // 材料添加标志
    private int Id;                 // 材料Id
    private bool isAddItem;           // 是否点击了添加

    /// <summary>
    /// Must run before any other member, because every field is assigned here; the slot starts
    /// empty, with the icon hidden and the add marker shown.
    /// </summary>
    public void Init(SoulCraftStrengthWin _parent)
    {
        parent = _parent;
        Btn_Item = UGUITool.GetChildControl<Button>(gameObject, "Btn_ItemIcon1");
        Img_ItemIcon = UGUITool.GetChildControl<Image>(gameObject, "Btn_ItemIcon1/Img_ItemIcon");
        Img_ItemFrame = UGUITool.GetChildControl<Image>(gameObject, "Btn_ItemIcon1/Img_ItemFrame");
        Img_Add = UGUITool.GetChildControl<Image>(gameObject, "Btn_ItemIcon1/Img_Add");
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Btn_ItemIcon1");
        Img_ItemIcon.gameObject.SetActive(false);
        Img_Add.gameObject.SetActive(true);
        Btn_Item.onClick.AddListener(Btn_Item_OnClick);
        isAddItem = false;
    }

    // 下放材料Icon
    public void DrawItem(int _value)
    {
        // A zero value returns before Id or any image is touched, so the slot keeps whatever it
        // showed before.
        if (_value == 0)
        {
            return;
        }
        Id = _value;
        // The last decimal digit picks the source and the rest is the id. For example, 12341 gives
        // digit 1, so template 1234 is looked up; 12342 gives digit 2, so backpack equipment 1234
        // is fetched. Any other last digit still stores Id and marks the slot filled, but leaves
        // the sprites unchanged.
        if(_value % 10 == 1)
        {
            RefUniformItem refdata = RefUniformItem.GetRefdata(_value / 10);
            RefIcon.SetSprite(Img_ItemIcon, refdata.Icon);
            RefIcon.SetSprite(Img_ItemFrame, string.Format("equipQualityFrame_{0}", refdata.Quality));
            RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", refdata.Quality));
        }
        else if (_value % 10 == 2)
        {
            HeroEquip refdata = Singleton<ItemManager>.Instance.GetEquipFromBackpack(_value / 10);
            RefIcon.SetSprite(Img_ItemIcon, refdata.Item.UniformRefdata.Icon);
            RefIcon.SetSprite(Img_ItemFrame, string.Format("equipQualityFrame_{0}", refdata.Item.UniformRefdata.Quality));
            RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", refdata.Item.UniformRefdata.Quality));
        }
        Img_ItemIcon.gameObject.SetActive(true);
        Img_Add.gameObject.SetActive(false);
        isAddItem = true;
    }

    // 去除材料容器的Icon
    public void RemoveItem()
    {
        // Frame and background fall back to their quality-1 sprites. RefreshExp is called last so
        // the parent recomputes with this slot already empty.
        Id = 0;
        Img_ItemIcon.gameObject.SetActive(false);
        RefIcon.SetSprite(Img_ItemFrame, string.Format("equipQualityFrame_{0}", 1));
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", 1));
        Img_Add.gameObject.SetActive(true);
        isAddItem = false;
        parent.RefreshExp();
    }

    // 添加材料特效
    public void ShowEffect()
    {
        if (isAddItem)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(this.gameObject, "E_UI_SoulCraftStrength_1", 1, true, parent.winInfo.windowType, 0);
            StartCoroutine(MoveEffect(this.gameObject.transform.position, parent.EquipPostion));
        }
    }

    /// <summary>
    /// Plays the second effect, waits 0.5 s, then moves it for 0.5 s. t = currentTime / 0.5 falls
    /// from 1 to 0, so Lerp(_to, _from, t) travels from _from to _to; with 0.25 s left it sits at
    /// the midpoint. On the last frame currentTime can drop below 0, and because Vector3.Lerp
    /// clamps t the effect ends exactly on _to.
    /// </summary>
    IEnumerator MoveEffect(Vector3 _from, Vector3 _to)
    {
        EffectCtrl effCtrl = Singleton<SFXPlay>.Instance.PlayUIEffect(this.gameObject, "E_UI_SoulCraftStrength_2", 1, true, parent.winInfo.windowType, 0);
        yield return new WaitForSeconds(0.5f);
        var currentTime = 0.5f;
        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime;
            effCtrl.transform.position = Vector3.Lerp(_to, _from, currentTime / 0.5f);
            yield return null;
        }
    }

    private void Btn_Item_OnClick()
    {
        if (isAddItem)
        {
            // Only the first entry equal to Id is removed; the break ends the loop right after the
            // list shrinks.
            for(int i = 0; i < Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count; i++)
            {
                if(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i] == Id)
                {
                    Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Remove(Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList[i]);
                    break;
                }
            }
            RemoveItem();
        }
        else
        {
            Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftStrengthMaterialsWin", null, null);
        }
    }
}
