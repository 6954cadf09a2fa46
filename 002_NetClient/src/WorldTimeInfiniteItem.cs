/*
 * Defines a world time entry and the scrolling row that shows it. WorldTimeItem turns hours into
 * today's dates for local and server time, and WorldTimeInfiniteItem fills its three texts from
 * one. When the infinite list moves a row from one end to the other, the row asks
 * WorldTimeScrollView for the next or previous entry and hides itself when none is left.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

    public struct WorldTimeItem
    {
        public WorldTimeType type;
        public DateTime LocalTime;
        public DateTime ServerTime;
        public string Language;
        public WorldTimeItem(WorldTimeType _type,int _localTime, int _serverTime, string _language)
        {
            Language = _language;
            this.type = _type;
            // _localTime is used as the hour directly and must be 0 to 23, or the DateTime
            // constructor throws.
            this.LocalTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, _localTime, 0, 0);
            // The server hour is wrapped by a single 24-hour step: 25 becomes 1 and -3 becomes 21.
            // Values outside -24 to 47 still make the constructor throw.
            if(_serverTime < 0)
            {
                _serverTime += 24;
            }else if(_serverTime >= 24)
            {
                _serverTime -= 24;
            }
            this.ServerTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, _serverTime, 0, 0);
        }
    }

    public class WorldTimeInfiniteItem : InfiniteItem
    {
        private Text txtSystemName;
        private Text txtLocalResetTime;
        private Text txtServerResetTime;

        /// <summary>
        ///  本条信息对应的scrollrect组件
        /// </summary>
        protected WorldTimeScrollView worldTimeScrollView;
        private float recorderHeight;

        /// <summary>
        /// Monobehavior Function
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            this.txtSystemName = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_SystemName");
            this.txtLocalResetTime = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_LocalResetTime");
            txtServerResetTime = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_ServerResetTime");
            this.recorderHeight = this.mRect.rect.height;
            // The owning scroll rect must be a WorldTimeScrollView, or this cast throws.
            this.worldTimeScrollView = (WorldTimeScrollView)scrollRect;
        }



        public void InitInfo(WorldTimeItem _info)
        {
            this.txtSystemName.text = GameMessage.GetLang(_info.Language);
            // Hours print without padding and minutes with two digits, e.g. 9:00. Minutes are 0
            // for items built by the WorldTimeItem constructor.
            txtServerResetTime.text = _info.ServerTime.Hour + ":" + _info.ServerTime.Minute.ToString("D2");
            this.txtLocalResetTime.text = _info.LocalTime.Hour + ":" + _info.LocalTime.Minute.ToString("D2");
        }

        public override void DoFirstToLast()
        {
            base.DoFirstToLast();
            WorldTimeItem item = this.worldTimeScrollView.GetNextItem();
            // GetNextItem returns a default WorldTimeItem when nothing is left; the row is hidden
            // when the type is None.
            if (item.type != WorldTimeType.None)
            {
                this.InitInfo(item);
                this.gameObject.SetActive(true);
            }
            else
            {                
                this.gameObject.SetActive(false);
            }
        }


        public override void DoLastToFirst()
        {
            base.DoLastToFirst();
            WorldTimeItem item = this.worldTimeScrollView.GetLastItem();
            if (item.type != WorldTimeType.None)
            {
                InitInfo(item);
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }
