using System;
using System.Collections.Generic;
using UniRx;

public partial class HeroModule
{
    /// <summary>
    /// 英雄界面的英雄
    /// The values the hero windows show, rune slots included. Made by
    /// BizHero.GetBoHero; each value follows the hero until DisposeAll.
    /// </summary>
    public class BoHero
    {
        public int id;
        public ReactiveProperty<int> level = new ReactiveProperty<int>();
        public ReactiveProperty<int> rankLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> starLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> phase = new ReactiveProperty<int>();
        public ReactiveProperty<int> shardCount = new ReactiveProperty<int>();
        public ReactiveProperty<int> breakLevel = new ReactiveProperty<int>();
        public ReactiveProperty<int> uniqueWeaponLevel = new ReactiveProperty<int>();
        /// <summary>
        /// The rune of each slot, 0 for an empty one.
        /// </summary>
        public ReactiveCollection<int> runes = new ReactiveCollection<int>();

        public ReactiveProperty<int> BreakLevel { get { return breakLevel; } }
        public ReactiveProperty<int> UniqueWeaponLevel { get { return uniqueWeaponLevel; } }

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
