using System;
using System.Collections.Generic;
using UniRx;

public partial class HeroModule
{
    /// <summary>
    /// 英雄列表里的英雄
    /// The values a hero list row shows. Made by BizHero.GetBoHeroInList; with
    /// subscriptions each value follows the hero until DisposeAll.
    /// </summary>
    public class BoHeroInList
    {
        public int id;
        public ReactiveProperty<int> level = new ReactiveProperty<int>();
        public ReactiveProperty<int> rankLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> breakLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> starLevel = new ReactiveProperty<int>();
        public ReactiveProperty<bool> actived = new ReactiveProperty<bool>();
        public ReactiveProperty<int> shardCount = new ReactiveProperty<int>();
        public ReactiveProperty<int> exp = new ReactiveProperty<int>();
        public ReactiveProperty<int> phase = new ReactiveProperty<int>();
        public ReactiveProperty<int> fightPower = new ReactiveProperty<int>();
        public ReactiveProperty<int> uniqueWeaponLevel = new ReactiveProperty<int>();

        private List<IDisposable> subscribe = new List<IDisposable>();

        public void AddSubscribe(IDisposable _disposable)
        {
            subscribe.Add(_disposable);
        }

        /// <summary>
        /// Drops the links to the hero; the values keep what they hold.
        /// </summary>
        public void DisposeAll()
        {
            for (int i = 0; i < subscribe.Count; i++)
            {
                subscribe[i].Dispose();
            }
            subscribe.Clear();
        }
    }
}
