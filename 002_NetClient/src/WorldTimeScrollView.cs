/*
 * Feeds world time entries to a fixed set of recycled rows. The full list is split into three
 * parts: entries scrolled past at the top (preworldTimeList), entries on rows
 * (currentworldTimeList) and entries still below (rearworldTimeList). RefreshList loads the list
 * on first use and resets the parts. GetNextItem and GetLastItem shift one entry between the parts
 * as rows wrap, and both set upable when entries remain below and downable when entries lie above.
 */
using UnityEngine;
using System.Collections.Generic;

    public class WorldTimeScrollView : InfiniteScrollRect
    {
        /// <summary>
        /// 世界时间列表
        /// </summary>
        private List<WorldTimeItem> worldTimeList = new List<WorldTimeItem>();
        private List<WorldTimeItem> preworldTimeList = new List<WorldTimeItem>();
        private List<WorldTimeItem> currentworldTimeList = new List<WorldTimeItem>();
        private List<WorldTimeItem> rearworldTimeList = new List<WorldTimeItem>();

        protected override void Start()
        {
            base.Start();
            this.content.gameObject.SetActive(true);
          
        }

        /// <summary>
        /// Appends one entry per RefWorldTime ID from 1 to GetCount, skipping records whose ID is
        /// 0; the server hour is the table hour plus TimeUtil.serverTimeZone. Each call appends
        /// again, so RefreshList calls it only while the list is empty.
        /// </summary>
        public void GetWorldTimeList()
        {
            for (int i = 1; i <= RefWorldTime.GetCount(); i++)
            {
                RefWorldTime refWorldTime = RefWorldTime.GetRefData(i);
                if(refWorldTime.ID != 0)
                {
                    WorldTimeItem worldTime = new WorldTimeItem(refWorldTime.TimeType,refWorldTime.Time, refWorldTime.Time + TimeUtil.serverTimeZone, refWorldTime.Language);
                    this.worldTimeList.Add(worldTime);
                }
            }
        }

        /// <summary>
        /// 趴列表位置，并赋值
        /// </summary>
        public void RefreshList()
        {
            if(this.worldTimeList.Count == 0)
            {
                this.GetWorldTimeList();
            }
            this.ArrangePositionFromTop();

            // Resetting starts the view at the top, so nothing lies above.
            this.preworldTimeList.Clear();
            this.currentworldTimeList.Clear();

            //设置当前列表
            int infiniteCount = Mathf.Min(this.infiniteItemList.Count, this.worldTimeList.Count);
            this.currentworldTimeList.AddRange(this.worldTimeList.GetRange(0, infiniteCount));
            this.rearworldTimeList.Clear();

            //设置下个列表
            if (this.worldTimeList.Count > this.infiniteItemList.Count)
            {
                this.rearworldTimeList.AddRange(this.worldTimeList.GetRange(this.infiniteItemList.Count, this.worldTimeList.Count - this.infiniteItemList.Count));
            }
            this.upable = this.rearworldTimeList.Count > 0;
            this.downable = this.preworldTimeList.Count > 0;

            // Uses the first row's height for every entry, so infiniteItemList must not be empty.
            // The scroll range is the height of all entries less the view height, floored at 0:
            // rows of 80 for 10 entries in a 400 view give 400.
            float recorderHeight = this.infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
            this.contentMinY = this.content.localPosition.y;
            this.contentMaxY = this.contentMinY + Mathf.Clamp( recorderHeight * this.worldTimeList.Count - this.mRectTransform.rect.height, 0, float.MaxValue);

            for (int i = 0; i < infiniteItemList.Count; i++)
            {
                WorldTimeInfiniteItem item = infiniteItemList[i] as WorldTimeInfiniteItem;
                if (i < this.worldTimeList.Count)
                {
                    item.gameObject.SetActive(true);
                    item.InitInfo(this.worldTimeList[i]);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        public WorldTimeItem GetNextItem()
        {
            WorldTimeItem result = new WorldTimeItem();
            if(this.rearworldTimeList.Count > 0)
            {
                result = this.rearworldTimeList[0];
                this.rearworldTimeList.RemoveAt(0);
                this.currentworldTimeList.Add(result);

                // Keeps the current part at a constant size: an entry enters at the bottom and the
                // top one moves above.
                this.preworldTimeList.Add(this.currentworldTimeList[0]);
                this.currentworldTimeList.RemoveAt(0);
            }

            this.upable = this.rearworldTimeList.Count > 0;
            this.downable = this.preworldTimeList.Count > 0;
            return result;
        }

        public WorldTimeItem GetLastItem()
        {
            WorldTimeItem result = new WorldTimeItem();
            if (this.preworldTimeList.Count > 0)
            {
                result = this.preworldTimeList[this.preworldTimeList.Count - 1];
                this.preworldTimeList.RemoveAt(this.preworldTimeList.Count - 1);
                this.currentworldTimeList.Insert(0, result);

                // Mirror of GetNextItem: the entry above returns to the top and the bottom one
                // goes back below.
                this.rearworldTimeList.Insert(0, this.currentworldTimeList[this.currentworldTimeList.Count - 1]);
                this.currentworldTimeList.RemoveAt(this.currentworldTimeList.Count - 1);
            }
           
            this.upable = this.rearworldTimeList.Count > 0;
            this.downable = this.preworldTimeList.Count > 0;
            return result;
        }
    }
