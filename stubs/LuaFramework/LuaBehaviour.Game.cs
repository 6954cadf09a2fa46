// Stand-in for the LuaFramework template's LuaBehaviour as this game extends it (see LuaBehaviour.cs):
// the helpers its Lua scripts call that hand on to the game's own classes (VIP texts, item slots,
// countdowns, greying).
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;

namespace LuaFramework
{
    public partial class LuaBehaviour
    {
        /// <summary>The text of the index-th privilege of VIP level vipLevel (RefVip).</summary>
        public string GetVipPrivilegeDes(int vipLevel, int index)
        {
            return RefVip.GetVipPrivilegeDes(vipLevel, index);
        }

        /// <summary>
        /// Shows an item in the slot go, laid out as the game's item slots are: name in Txt_Name,
        /// icon and quality background sprites in Go_Item/Img_Icon and Go_Item/Img_BG; the script
        /// passes the texts and sprite names it looked up for item id.
        /// </summary>
        public void SetItem(GameObject go, int id, string name, string icon, string bg)
        {
            if (go == null) return;
            Image imgIcon = UGUITool.GetChildControl<Image>(go, "Go_Item/Img_Icon");
            Image imgBG = UGUITool.GetChildControl<Image>(go, "Go_Item/Img_BG");
            Text txtName = UGUITool.GetChildControl<Text>(go, "Txt_Name");
            if (imgIcon != null) RefIcon.SetSprite(imgIcon, icon);
            if (imgBG != null) RefIcon.SetSprite(imgBG, bg);
            if (txtName != null) txtName.text = name;
        }

        /// <summary>Counts down time seconds on go's Text; func runs when it is over.</summary>
        public void StartCountDown(GameObject go, float time, LuaFunction func)
        {
            if (go == null) return;
            UGUITool.AddMissingComponent<LuaTextCountDownComponent>(go).Init(time, func);
        }

        public void EndCountDown(GameObject go)
        {
            if (go == null) return;
            LuaTextCountDownComponent countDown = go.GetComponent<LuaTextCountDownComponent>();
            if (countDown != null) countDown.EndCountDown();
        }

        public void BeginGray(GameObject go)
        {
            if (go == null) return;
            UGUITool.AddMissingComponent<ImageEffect>(go).BeginGray();
        }

        public void EndGray(GameObject go)
        {
            if (go == null) return;
            UGUITool.AddMissingComponent<ImageEffect>(go).EndGray();
        }
    }
}
