/*
 * Lets Lua scripts open, create and close UI windows through the UIWindowController singleton.
 * Synchronous opens attach a LuaBehaviour to the window object, mark some windows full-screen,
 * then pass the window's GameObject to an optional Lua callback. OpenRewardWindow instead decodes
 * an item string into an AwardReceiveBiz for the award window.
 */
using System;
using UnityEngine;
using LuaInterface;
using System.Collections.Generic;
using NetClient;

namespace LuaFramework {
    public class PanelManager : Manager {
        /// <summary>
        /// Pending Lua callbacks keyed by window name; CreatePanelCallBack removes an entry once it
        /// has handled it, so each stored callback fires at most once.
        /// </summary>
        Dictionary<string, LuaFunction> funcDic = new Dictionary<string, LuaFunction>();
        public PanelManager() {
        }
        /// <summary>
        /// Handles an opened window: attaches the behaviour, applies the full-screen rule, then
        /// runs and removes any callback stored under the window name. A null entry is removed
        /// without a call.
        /// </summary>
        private void CreatePanelCallBack(UIBaseWindow _win) {
            if (_win != null)
            {
                UGUITool.AddMissingComponent<LuaBehaviour>(_win.gameObject);

                if (_win.name.Equals("MainDailySignWin") || _win.name.Equals("ActivityHeroShardWin"))
                {
                    _win.winInfo.FullScreenWin = true;
                }

                LuaFunction func = null;
                if (funcDic.TryGetValue(_win.name, out func))
                {
                    if (func != null)
                    {
                        func.Call(_win.gameObject);
                    }

                    funcDic.Remove(_win.name);
                }
            }
        }

        public void CreatePanel(string name, LuaFunction func = null) {
            UIBaseWindow _win = Singleton<UIWindowController>.Instance.OpenWindowSync(name, null);
            UGUITool.AddMissingComponent<LuaBehaviour>(_win.gameObject);

            // Only these two window names are forced full-screen here.
            if (name.Equals("MainDailySignWin") || name.Equals("ActivityHeroShardWin"))
            {
                _win.winInfo.FullScreenWin = true;
            }
            if (func != null)
            {
                func.Call(_win.gameObject);
            }
        }
        public void OpenWindow(string name)
        {
            // Opens with no data or callback and gets no window object back, so no LuaBehaviour is
            // added here.
            Singleton<UIWindowController>.Instance.OpenWindow(name, null, null);
        }
        public void OpenMainSignWindow(string name, LuaFunction func = null)
        {
            UIBaseWindow _win = Singleton<UIWindowController>.Instance.OpenWindowSync(name, null);
            UGUITool.AddMissingComponent<LuaBehaviour>(_win.gameObject);

            // Marks the window full-screen whatever its name, unlike CreatePanel.
            _win.winInfo.FullScreenWin = true;

            if (func != null)
            {
                func.Call(_win.gameObject);
            }
        }

        /// <summary>
        /// Decodes entries like "1001:5;2002:1": the id before each colon is looked up as a
        /// RefUniformItem. For equipment the number after it becomes the instance id, otherwise it
        /// becomes the quantity. A null or empty value opens the window with empty lists.
        /// </summary>
        public void OpenRewardWindow(string value)
        {
            List<EquipInfo1> equipList = new List<EquipInfo1>();
            List<OtherItem2> otherItemList = new List<OtherItem2>();
            if (!string.IsNullOrEmpty(value))
            {
                string[] values = value.Split(';');
                foreach (string itemString in values)
                {
                    string[] valueString = itemString.Split(':');
                    RefUniformItem reData = RefUniformItem.GetRefdata(int.Parse(valueString[0]));

                    if (reData.ItemType == ItemType.Equip)
                    {
                        EquipInfo1 info = new EquipInfo1();
                        info._item_id =(ushort)reData.ItemID;
                        info._inst_id = (uint)int.Parse(valueString[1]);                      
                        equipList.Add(info);
                    }
                    else
                    {
                        OtherItem2 otherItem = new OtherItem2();
                        otherItem._item_id = (ushort)reData.ItemID;
                        otherItem._quantity = (uint)int.Parse(valueString[1]);
                        otherItemList.Add(otherItem);
                    }
                }               
            }

            AwardReceiveBiz biz = new AwardReceiveBiz(null, equipList, otherItemList, null);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", biz, null);
        }

        public void ClosePanel(string name) {
            Singleton<UIWindowController>.Instance.CloseWindow(name, false);
        }

        public void CloseAllWindow()
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
        }
    }
}
