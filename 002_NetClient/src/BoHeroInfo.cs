using System;
using System.Collections.Generic;
using UniRx;

public partial class HeroModule
{
    /// <summary>
    /// 英雄完整信息
    /// Levels, main stats and combat power of one hero, made by BizHero.GetHeroInfo;
    /// with subscriptions each value follows the hero until DisposeAll.
    /// </summary>
    public class BoHeroInfo
    {
        public int id;
        public ReactiveProperty<int> level = new ReactiveProperty<int>();
        public ReactiveProperty<int> rankLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> breakLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> starLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> shardCount = new ReactiveProperty<int>();
        public ReactiveProperty<int> strength = new ReactiveProperty<int>();
        public ReactiveProperty<int> dexterity = new ReactiveProperty<int>();
        public ReactiveProperty<int> intelligence = new ReactiveProperty<int>();
        public ReactiveProperty<int> constitution = new ReactiveProperty<int>();
        public ReactiveProperty<int> fightPower = new ReactiveProperty<int>();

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
