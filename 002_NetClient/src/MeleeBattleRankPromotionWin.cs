/*
 * Rank promotion popup whose only control is a close button. The button and Escape both close the
 * window by name.
 */
using UnityEngine;
using UnityEngine.UI;

    /// <summary>
    /// Win_MeleeBattleRankPromotion_乱战晋级界面
    /// </summary>
    public class MeleeBattleRankPromotionWin : UIBaseWindow, IEscapeClickHandler
    {

        private Button m_Btn_Close;


        protected override void OnInitGUI()
        {
            base.OnInitGUI();
            m_Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_MeleeBattleRankPromotion/Btn_Close");

        }

        protected override void OnPreOpen()
        {
            base.OnPreOpen();
            // Added on every open. OnAfterClose clears it with RemoveAllListeners, so reopening
            // never stacks handlers.
            m_Btn_Close.onClick.AddListener(OnCloseBtnClick);
            
        }

        protected override void AddSubscribe()
        {
            base.AddSubscribe();
        }

        protected override void OnAfterOpen()
        {
            base.OnAfterOpen();
            
        }

        protected override void OnPreClose()
        {
            base.OnPreClose();
            
        }

        protected override void OnAfterClose()
        {
            base.OnAfterClose();
            m_Btn_Close.onClick.RemoveAllListeners();

        }



        #region 事件
        private void OnCloseBtnClick()
        {
            // Closes by the window name string, and OnEscapeClick reuses this path.
            UIWindowController.Instance.CloseWindow("MeleeBattleRankPromotionWin", true);
        }

        public bool OnEscapeClick()
        {
            // Only an opened window reacts. True tells the caller the Escape press was handled,
            // and false that it was not.
            if (base.windowState == UIBaseWindow.WindowState.Opened)
            {
                OnCloseBtnClick();
                return true;
            }
            return false;
        }
        #endregion

    }
