/*
 * Holds one slot of the server grid in ServerSelectedWin: it keeps references to the slot's
 * button, backgrounds, badges and name text, draws a server into them and handles a click on it.
 * BindController is called once per slot. After that, each redraw calls Init with the server id
 * and biz, then SetClickEvent, then DisplayServerInfo. A click asks the biz to select that server;
 * success closes ServerSelectedWin, and failure codes become a tip or an opening-time dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ServerSelectedWin : UIBaseWindow {
    private class ServerStateShowPanel {
        string serverId;
        ServerSelectedBiz biz;

        GameObject parent;
        Button btnSelect;
        Image imgNormal;
        Image imgSelected;
        Image imgLock;
        Image imgReconmend;
        Image imgState;
        Text txtServerName;

        /// <summary>
        /// The named children must exist under the slot object, and _parent itself must carry the
        /// Button.
        /// </summary>
        public void BindController (GameObject _parent) {
            parent = _parent;
            btnSelect = _parent.GetComponent<Button> ();
            imgNormal = _parent.GetChildControl<Image> ("Img_Bg_Idle");
            imgSelected = _parent.GetChildControl<Image> ("Img_Bg_Selected");
            imgLock = _parent.GetChildControl<Image> ("Img_Bg_Lock");
            imgReconmend = _parent.GetChildControl<Image> ("Img_Recommend");
            imgState = _parent.GetChildControl<Image> ("Img_Status");
            txtServerName = _parent.GetChildControl<Text> ("Txt_Name");
        }

        /// <summary>
        /// Must run before a click reaches SelectServer, since the id and biz it uses come only
        /// from here.
        /// </summary>
        public void Init (string _id, ServerSelectedBiz _biz) {
            serverId = _id;
            biz = _biz;
        }

        public void SetClickEvent () {
            // Clearing first keeps repeated redraws from stacking handlers on the same button,
            // which would run the selection more than once per click.
            btnSelect.onClick.RemoveAllListeners ();
            btnSelect.onClick.AddListener (SelectServer);
        }

        public void RemoveClickEvent () {
            btnSelect.onClick.RemoveAllListeners ();
        }

        public void SetActive(bool _value) {
            parent.SetActive(_value);
        }

        public void DisplayServerInfo (string _serialNumber, string _name, ServerState _serverState, bool _isRecommend, SelectedState _selectState) {
            txtServerName.text = _name;
            RefreshServerState (_serverState);
            imgReconmend.gameObject.SetActive (_isRecommend);
            RefreshSelectState (_selectState);
        }

        /// <summary>
        /// For each of the three states exactly one background image is left visible.
        /// </summary>
        public void RefreshSelectState (SelectedState _state) {
            switch (_state) {
                case SelectedState.Normal:
                    imgNormal.gameObject.SetActive (true);
                    imgSelected.gameObject.SetActive (false);
                    imgLock.gameObject.SetActive (false);
                    break;
                case SelectedState.Selected:
                    imgNormal.gameObject.SetActive (false);
                    imgSelected.gameObject.SetActive (true);
                    imgLock.gameObject.SetActive (false);
                    break;
                case SelectedState.Lock:
                    imgNormal.gameObject.SetActive (false);
                    imgSelected.gameObject.SetActive (false);
                    imgLock.gameObject.SetActive (true);
                    break;
            }
        }

        void RefreshServerState (ServerState _state) {
            switch (_state) {
                case ServerState.None:
                    imgState.gameObject.SetActive (false);
                    break;
                case ServerState.Maintain:
                    imgState.gameObject.SetActive (true);
                    RefIcon.SetSprite(imgState, "ServerState_Maintain");
                    break;
                case ServerState.Hot:
                    imgState.gameObject.SetActive (true);
                    RefIcon.SetSprite(imgState, "ServerState_Hot");
                    break;
                case ServerState.New:
                    imgState.gameObject.SetActive (true);
                    RefIcon.SetSprite(imgState, "ServerState_New");
                    break;
                case ServerState.Other:
                    imgState.gameObject.SetActive (true);
                    RefIcon.SetSprite(imgState, "ServerState_Other");
                    break;
            }
        }

        void SelectServer () {
            int retNum = 0;
            // On false, retNum tells why: 0 and 4 show the same error tip, 1 shows an opening-time
            // dialog, and any other code shows nothing.
            if (!biz.SetSelectedServer (serverId, out retNum)) {
                ServerStateData data = biz.GetServerData(serverId);
                switch (retNum) {
                    case 0:
                        //服务器ID错误
                        GameMessage.TipsMessage(GameMessage.GetLang("serverbug"), 200f, 1f);
                        break;
                    case 1:
                        string openTimeStr = string.Empty;
                        // When ot lies in the future, that time is shown with the new-server text;
                        // otherwise the time in ct is shown with the maintain text.
                        if (data.ot > System.DateTime.Now) {
                            // Hour and minute below 10 get a leading zero, so an hour of 9 reads
                            // as 09 and a minute of 5 as 05, while 14 stays 14.
                            openTimeStr = GameMessage.GetLang("NewServerOpenTimeTip", data.ot.Year, data.ot.Month, data.ot.Day, data.ot.Hour < 10 ? StringUtil.StringBuild("0" , data.ot.Hour) : data.ot.Hour.ToString(), data.ot.Minute < 10 ? StringUtil.StringBuild("0" , data.ot.Minute) : data.ot.Minute.ToString());
                            GameMessage.ConfirmCancelBox(openTimeStr, string.Empty, GameMessage.GetLang("Confirm"), 
                                                         null, delegate () {
                                return;
                            }, string.Empty, false);
                        } else {
                            openTimeStr = GameMessage.GetLang("MainTainServerOpenTimeTip", data.ct.Year, data.ct.Month, data.ct.Day, data.ct.Hour < 10 ? StringUtil.StringBuild("0" , data.ct.Hour) : data.ct.Hour.ToString(), data.ct.Minute < 10 ? StringUtil.StringBuild("0" , data.ct.Minute) : data.ct.Minute.ToString());
                            GameMessage.ConfirmCancelBox(openTimeStr, string.Empty, GameMessage.GetLang("Confirm"),
                                                         null, delegate () {
                                return;
                            }, string.Empty, false);
                        }

                        break;
                    case 4:
                        //服务器类别ID错误
                        GameMessage.TipsMessage(GameMessage.GetLang("serverbug"), 200f, 1f);
                        break;
                }
            } else {
                // A successful selection closes the whole list window from inside the slot.
                Singleton<UIWindowController>.Instance.CloseWindow("ServerSelectedWin", true);
            }
        }

        /// <summary>
        /// The values 0 to 2 match the three cases handled in RefreshSelectState.
        /// </summary>
        public enum SelectedState {
            Normal = 0,
            Selected = 1,
            Lock = 2
        }
    }
}
