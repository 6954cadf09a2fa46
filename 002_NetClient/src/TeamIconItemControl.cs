/*
 * Drives one icon button in a row. Init looks up the hero's actor data, shows its head icon, masks
 * heroes that are not activated, and rebinds the click handler. A click either sends the icon
 * choice through the parent window or shows an activation tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamIconItemControl : MonoBehaviour
{
    Image Img_Bg;
    Image Img_Icon;
    Image Img_Frame;
    Image Img_Mask;    
    bool isActived = false;
    int heroIconId;

    Button button;
    TeamIconChangeWin parent;
    bool bindController = false;

    void BindController()
    {
        Img_Bg           = UGUITool.GetChildControl<Image>(gameObject,"Img_Bg");
        Img_Icon         = UGUITool.GetChildControl<Image>(gameObject,"Img_Icon");
        Img_Frame        = UGUITool.GetChildControl<Image>(gameObject,"Img_Frame");
        Img_Mask         = UGUITool.GetChildControl<Image>(gameObject,"Img_Mask");
        button = GetComponent<Button>();

        bindController = true;
    }

    public void Init(int _heroIconId,TeamIconChangeWin _parent)
    {
        // Child images are looked up once, on the first Init, and reused when the slot is
        // initialised again.
        if (!bindController)
        {
            BindController();
        }

        parent = _parent;
        // An id of 0 marks an empty slot in the row, so the object is hidden.
        if (_heroIconId != 0)
        {
            gameObject.SetActive(true);

            //根据ID获取数据
            RefActor data = RefActor.GetRefData(_heroIconId);

            // If no actor data exists, heroIconId and isActived keep their values from the
            // previous Init.
            if (data != null)
            {
                heroIconId = _heroIconId;
                //设置图片
                RefIcon.SetSprite(Img_Icon, data.HeadIcon);
                if (HeroModule.BizHero.IsHeroActived(_heroIconId))
                {
                    Img_Mask.gameObject.SetActive(false);
                    isActived = true;
                }
                else
                {
                    Img_Mask.gameObject.SetActive(true);
                    isActived = false;
                }
            }            
        }
        else
        {
            gameObject.SetActive(false);
        }

        // Listeners are cleared first so that repeated Init calls do not stack OnClick handlers.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        if (isActived)
        {
            parent.SendSetPlayerRoleHeadIcon(heroIconId);
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ActivateTips"));            
        }        
    }    
}
