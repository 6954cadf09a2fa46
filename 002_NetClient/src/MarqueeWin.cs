/*
 * Scrolls system announcement text from right to left across a masked background. AddSubscribe
 * caches the biz, half the background width and the speed, then starts ShowContent. ShowContent
 * slides one message across, then either restarts for another message or closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MarqueeWin : UIBaseWindow
    {
        private Text Txt_Content;
        private RectTransform Img_Bg;
        private MarqueeWinBiz Biz;
        private float blackboxWight;
        private float speed;
        private float rightmost;

        #region 系统函数

        protected override void OnInitGUI()
        {
            base.OnInitGUI();

            Img_Bg = UGUITool.GetChildControl<RectTransform>(gameObject, "Go_Mask/Img_Bg");
            Txt_Content = UGUITool.GetChildControl<Text>(gameObject, "Go_Mask/Img_Bg/Txt_Content");
        }

        protected override void OnAfterOpen()
        {
            base.OnAfterOpen();
        }

        protected override void OnPreClose()
        {
            base.OnPreClose();
        }

        #endregion

        #region BaseClass

        protected override void AddSubscribe()
        {
            base.AddSubscribe();

            Biz = windowBiz as MarqueeWinBiz;
            this.blackboxWight = Img_Bg.rect.width / 2;
            // StartCoroutine runs ShowContent only up to its first yield. Speed is read after that
            // yield, so setting it on the next line still applies.
            StartCoroutine("ShowContent");

            this.speed = RefGeneral.GetFloatValue("MarqueeSpeed", 0);
        }

        #endregion

        #region

        /// <summary>
        /// 显示公告内容
        /// </summary>
        IEnumerator ShowContent()
        {
            var chat = Biz.GetSysChat();
            if (chat != null)
            {
                Txt_Content.text = chat.ChatContent;
                Txt_Content.gameObject.SetActive(true);
                //---更新ContentSizeFitter
                yield return null;
                rightmost = Txt_Content.rectTransform.rect.width;
                // Example: a background width of 600 gives blackboxWight 300. A text width of 400
                // then gives a start x of 500 and an end x of -500.
                var startPoint = Unity.SetX(Txt_Content.transform.localPosition, rightmost / 2 + blackboxWight);
                var endPoint = Unity.SetX(Txt_Content.transform.localPosition, -(rightmost / 2 + blackboxWight));
                Txt_Content.transform.localPosition = startPoint;
                var startTime = Time.time;
                // The target sits 10 units past the end, so x falls strictly below endPoint.x
                // before Lerp clamps its factor at 1. Reaching the target takes 1 / speed seconds.
                var TransEnd = Unity.SetX(endPoint, endPoint.x - 10);
                while (Txt_Content.transform.localPosition.x > endPoint.x)
                {
                    Txt_Content.transform.localPosition = Vector3.Lerp(startPoint, TransEnd, (Time.time - startTime) * this.speed);
                    yield return null;
                }
                if (Biz.ContinueShow())
                {
                    StartCoroutine("ShowContent");
                }
                else
                {
                    UIWindowController.Instance.CloseWindow("MarqueeWin", true);
                }
            }
        }

        #endregion
    }
