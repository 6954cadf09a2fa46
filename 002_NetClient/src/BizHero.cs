/*
 * Reads and updates the heroes held in HeroModule.HeroPersistent, combining table rows from the
 * Ref* lookups with each hero's live reactive fields. Most methods resolve a hero through the
 * private GetHero, which searches HeroList and then reads HeroDict, so only listed heroes are
 * found. The basic and internal property getters read HeroDict directly instead. The view builders
 * either copy a hero's values once or use UniRx subscriptions so the view keeps following the
 * hero. The methods that change a hero write its fields first and then call CalculateProperties so
 * the derived stats catch up.
 */
using UnityEngine;
using UniRx;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

public partial class HeroModule
{
    public partial class BizHero
    {
        /// <summary>
        /// Divides the current hero's table value for one of four stats by the highest table value
        /// of that stat among all listed heroes, so the strongest hero scores 1. Example: a current
        /// Strength of 80 against a best Strength of 160 gives 0.5.
        /// </summary>
        public static float GetPropertyPercent(ActorPropertyType _type)
        {
            DataHero firstHero = HeroModule.HeroPersistent.CurrentHero.Value;
            // The -1 here is kept apart from the 0 returned further down, so callers can tell "no
            // current hero" from "no usable maximum".
            if(firstHero == null)
            {
                CatDebugger.Log("BizHero.GetPropertyPercent => 当前英雄为空");
                return -1;
            }

            //当前英雄属性值
            RefActor currentActor = RefActor.GetRefData(HeroModule.HeroPersistent.CurrentHero.Value.hero_id);
            float currentValue = 0;
            // The values come from the RefActor table by hero_id, not from the computed
            // Properties, so gear, training and level do not move the ratio. Any type other than
            // these four leaves the value at 0.
            switch(_type)
            {
                case ActorPropertyType.Strength:
                    currentValue = currentActor.Strength;
                    break;
                case ActorPropertyType.Dexterity:
                    currentValue = currentActor.Dexterity;
                    break;
                case ActorPropertyType.Intelligence:
                    currentValue = currentActor.Intelligence;
                    break;
                case ActorPropertyType.Constitution:
                    currentValue = currentActor.Constitution;
                    break;
            }

            //英雄槽位列表
            List<DataHero> heros = new List<DataHero>();
            // Collects every hero in HeroList order, activated or not, so inactive heroes also
            // count toward the maximum.
            for(int i=0;i<HeroModule.HeroPersistent.HeroList.Count;i++)
            {
                heros.Add(HeroModule.HeroPersistent.HeroDict[HeroModule.HeroPersistent.HeroList[i]]);
            }

            // Sorts in ascending order by the chosen stat, so the highest value ends up last. For
            // example, 50, 160 and 90 sort to 50, 90, 160, and index Count-1 picks 160.
            heros.Sort((x,y)=>
                {
                    float a = 0;
                    float b = 0;
                    RefActor a1 = RefActor.GetRefData(x.hero_id);
                    RefActor b1 = RefActor.GetRefData(y.hero_id);
                    switch(_type)
                    {
                        case ActorPropertyType.Strength:
                            a = a1.Strength;
                            b = b1.Strength;
                            break;
                        case ActorPropertyType.Dexterity:
                            a = a1.Dexterity;
                            b = b1.Dexterity;
                            break;
                        case ActorPropertyType.Intelligence:
                            a = a1.Intelligence;
                            b = b1.Intelligence;
                            break;
                        case ActorPropertyType.Constitution:
                            a = a1.Constitution;
                            b = b1.Constitution;
                            break;
                    }
                    return a.CompareTo(b);
                });

            //第一个英雄基础属性值
            float firstValue = 0;
            // The sort is only there to bring the maximum to this last position.
            RefActor firstActor = RefActor.GetRefData(heros[heros.Count -1].hero_id);

            switch(_type)
            {
                case ActorPropertyType.Strength:
                    firstValue = firstActor.Strength;
                    break;
                case ActorPropertyType.Dexterity:
                    firstValue = firstActor.Dexterity;
                    break;
                case ActorPropertyType.Intelligence:
                    firstValue = firstActor.Intelligence;
                    break;
                case ActorPropertyType.Constitution:
                    firstValue = firstActor.Constitution;
                    break;
            }

            // Guards the division. A zero maximum, which includes the case of an unmatched
            // property type, returns 0 instead of dividing.
            if(firstValue == 0)
            {
                CatDebugger.LogWarning("BizHero.GetPropertyPercent : 获取英雄失败");
                return 0;
            }

            return currentValue / firstValue;
        }

        /// <summary>
        /// Activates a listed hero that is not yet active and loads its progress from the given
        /// values. It then refreshes derived stats for this hero and for the heroes tied to it by
        /// affinity, raises the main screen's red point and sends GetNewHero. A missing hero or one
        /// that is already active only logs and returns.
        /// </summary>
        public static void ActiveHero(int _hero_id,int _exp,int _level,int _star)
        {
            DataHero hero = GetHero(_hero_id);
            if(hero == null)
            {
                CatDebugger.Log(string.Format("要激活的英雄{0}不存在客户端列表中",_hero_id));
                return;
            }

            // Returning here keeps a repeated activation from overwriting progress or sending the
            // message again.
            if(hero.Actived.Value == true)
            {
                CatDebugger.Log(string.Format("要激活的英雄{0}已经激活",_hero_id));
                return;
            }

            hero.Actived.Value = true;
            hero.Exp.Value = _exp;
            hero.Level.Value = _level;
            // _star packs two values into one number: the tens go to StarLevel and the units digit
            // goes to Phase. So 32 gives star 3, phase 2.
            hero.StarLevel.Value = _star / 10;
            hero.Phase.Value = _star % 10;

            //刷新属性和战斗力
            hero.CalculateProperties(false);

            //亲密度起效
            ReftoAffinity reftoAffinity = ReftoAffinity.GetRefData(_hero_id);
            // Each hero named in this hero's affinity row also gets its properties recalculated.
            // With no row, this step is skipped.
            if(reftoAffinity != null)
            {
                for(int i=0;i<reftoAffinity.heroList.Count;i++)
                {
                    CalculateProperties(reftoAffinity.heroList[i],false);
                }
            }

            // The red point is raised only when the active stage is a MainStage. On any other
            // stage, activation still completes and the message is still sent.
            if((Singleton<StageMgr>.Instance.Stage as MainStage) != null)
            {
                MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
                mainStage.HeroRedPoint.NewHeroActive(_hero_id);
            }

            MsgSender.SendMsg(SendType.GetNewHero);
        }

        /// <summary>
        /// 英雄兑换碎片时
        /// </summary>
		public static ItemStack[] GetCardShardFromCard(int _item_id	)
		{
			//英雄卡
			RefCard refCard = RefCard.GetRefData (_item_id);

			//AR英雄
			int actorID = refCard.ActorID;
			// Sums CostShard over the star/break steps from (1,1) up to but not including (5,4).
			// Star 1 uses breaks 1 to 4, stars 2 to 4 use breaks 0 to 4, and star 5 uses breaks 0
			// to 3, which is 23 rows in all.
			int shard = 0;
			int star = 1;
			int breakLevel = 1;
			// The exit test runs before each lookup, so (5,4) is never read. When breakLevel
			// reaches 5 it wraps to 0 and star moves up by one.
			while (!(star==5 && breakLevel==4)) {
				RefStarLevel refStarLevel = RefStarLevel.GetRefData (actorID, star, breakLevel);
				shard = shard + refStarLevel.CostShard;
			
				breakLevel++;
				if (breakLevel == 5) {
					breakLevel = 0;
					star++;
				}
			}

			//英雄
			DataHero dataHero = GetHero(actorID);
			// The hero's owned shards plus the card's shards, minus the full total. Example: 100
			// owned, a card worth 30 and a total of 110 leave 20, which is split as 20 and 10
			// below.
			int returnShard = dataHero.ShardCount.Value + refCard.CardShardCount - shard;

			ItemStack[] stack = null;
			// With a surplus, the result has two stacks: the surplus as item 2999 and the
			// remainder as the card's shard item. The two always add up to CardShardCount. A surplus
			// covering the whole card goes out as a single 2999 stack. With no surplus, the whole
			// CardShardCount goes out as shards.
			if (returnShard >= refCard.CardShardCount)
			{
				stack = new ItemStack[1];
				stack[0] = new ItemStack(refCard.CardShardCount, new Item(2999));
			}
			else if (returnShard > 0) 
			{
				stack = new ItemStack[2];
				stack[0] = new ItemStack(returnShard, new Item(2999));
				stack[1] = new ItemStack(refCard.CardShardCount - returnShard, new Item(refCard.CardShardID));
			} 
			else 
			{
				stack = new ItemStack[1];
				stack[0] = new ItemStack(refCard.CardShardCount, new Item(refCard.CardShardID));
			}

			return stack;
		}

        /// <summary>
        /// 英雄列表详细信息
        /// <param name="_withSubscribe">是否响应数值变更的Subscribe</param>
        /// </summary>
        public static BoHeroInList GetBoHeroInList(int _id, bool _withSubscribe = true)
        {
            DataHero dataHero = GetHero(_id);

            if (dataHero == null)
            {
                return null;
            }

            // Builds a list-row view, or returns null when GetHero finds no hero.
            BoHeroInList boHero = new BoHeroInList();
            
            boHero.id = _id;
            // Each of the ten fields is fed by the hero's matching reactive value. UniRx reactive
            // properties push their current value on subscribe, so the view is filled at once and
            // then follows later changes. The handles are passed to AddSubscribe.
            if (_withSubscribe)
            {
                boHero.AddSubscribe(dataHero.Level.Subscribe(x =>
                {
                    boHero.level.Value = x;
                }));

                boHero.AddSubscribe(dataHero.RankLevel.Subscribe(x =>
                {
                    boHero.rankLevel.Value = x;
                
                }));

                boHero.AddSubscribe(dataHero.BreakLevel.Subscribe(x =>
                {
                    boHero.breakLevel.Value = x;
                
                }));

                boHero.AddSubscribe(dataHero.StarLevel.Subscribe(x =>
                {
                    boHero.starLevel.Value = x;
                
                }));

                boHero.AddSubscribe(dataHero.Actived.Subscribe(x =>
                {
                    boHero.actived.Value = x;
                
                }));

                boHero.AddSubscribe(dataHero.ShardCount.Subscribe(x =>
                {
                    boHero.shardCount.Value = x;
                }));

                boHero.AddSubscribe(dataHero.Exp.Subscribe(x =>
                {
                    boHero.exp.Value = x;
                }));
                
                boHero.AddSubscribe(dataHero.Phase.Subscribe(x =>
                {
                    boHero.phase.Value = x;
                }));

                boHero.AddSubscribe(dataHero.FightPower.Subscribe(x =>
                    {
                        boHero.fightPower.Value = x;
                    }));
                
                boHero.AddSubscribe(dataHero.UniqueWeaponLevel.Subscribe(x =>
                {
                    boHero.uniqueWeaponLevel.Value = x;
                }));
            }
            else
            {
                // Without subscriptions, the same ten fields are copied once and stay fixed
                // afterwards.
                boHero.level.Value = dataHero.Level.Value;

                boHero.rankLevel.Value = dataHero.RankLevel.Value;

                boHero.breakLevel.Value = dataHero.BreakLevel.Value;

                boHero.starLevel.Value = dataHero.StarLevel.Value;
                
                boHero.actived.Value = dataHero.Actived.Value;
                
                boHero.shardCount.Value = dataHero.ShardCount.Value;

                boHero.exp.Value = dataHero.Exp.Value;

                boHero.phase.Value = dataHero.Phase.Value;

                boHero.fightPower.Value = dataHero.FightPower.Value;
                
                boHero.uniqueWeaponLevel.Value = dataHero.UniqueWeaponLevel.Value;
            }

            return boHero;
        }

        /// <summary>
        /// 英雄详细信息
        /// </summary>
        public static BoHeroInfoStruct GetBoHeroData(int _id)
        {
            // Created before the lookup, so an unknown hero still yields an object holding only
            // its constructor defaults, with id left unset.
            BoHeroInfoStruct boHero = new BoHeroInfoStruct();
            DataHero dataHero = GetHero(_id);
            if(dataHero == null)
            {
                return boHero;
            }

            boHero.id = _id;
            boHero.level = dataHero.Level.Value;
            boHero.breakLevel = dataHero.BreakLevel.Value;
            boHero.rankLevel = dataHero.RankLevel.Value;
            boHero.starLevel = dataHero.StarLevel.Value;
            boHero.actived = dataHero.Actived.Value;
            boHero.shardCount = dataHero.ShardCount.Value;
            // Counts filled rune slots, treating any id above zero as filled. Slots 5, 0, 7, 0
            // give 2.
            int runeCount = 0;
            for(int i=0; i<dataHero.RuneIds.Count;i++)
            {
                if(dataHero.RuneIds[i] > 0)
                {
                    runeCount++;
                }
            }
            boHero.runeCount = runeCount;
            boHero.exp = dataHero.Exp.Value;
            boHero.phase = dataHero.Phase.Value;
            boHero.fightPower = dataHero.FightPower.Value;
            boHero.uniqueWeaponLevel = dataHero.UniqueWeaponLevel.Value;
            // These stats are the hero's computed Properties cut down to int, unlike
            // GetPropertyPercent, which reads table values.
            boHero.strength = (int)dataHero.Properties[ActorPropertyType.Strength];
            boHero.dexterity = (int)dataHero.Properties[ActorPropertyType.Dexterity];
            boHero.intelligence = (int)dataHero.Properties[ActorPropertyType.Intelligence];
            boHero.constitution = (int)dataHero.Properties[ActorPropertyType.Constitution];

            return boHero;
        }

        /// <summary>
        /// An unknown hero returns 0, the same value as a hero with no shards.
        /// </summary>
        public static int GetBoHeroShardCount(int _id)
        {
            DataHero dataHero = GetHero(_id);
            if(dataHero == null)
            {
                return 0;
            }

            return dataHero.ShardCount.Value;
        }

        /// <summary>
        /// 这个英雄的装备信息
        /// </summary>
        public static List<HeroEquipSlot> GetDataHeroEquipSlotInList(int _id)
        {
            // Returns a separate list, so adding or removing entries in it leaves the hero's own
            // list unchanged. An unknown hero gives an empty list.
            DataHero dataHero = GetHero(_id);
            List<HeroEquipSlot> equipSlotList = new List<HeroEquipSlot>();

            if (dataHero != null)
            {
                for (int i = 0; i < dataHero.HeroEquipSlotList.Count; i++)
                {
                    equipSlotList.Add(dataHero.HeroEquipSlotList[i]);
                }
            }

            return equipSlotList;
        }
        /// <summary>
        /// 数据英雄脱下装备
        /// </summary>
        public static void DataHeroUnfixEquip(EquipmentType _slotType, int _heroID)
        {
            DataHero dataHero = GetHero(_heroID);

            // Removes only the first slot of the requested type. The break right after the removal
            // ends the loop before the shifted indices matter. Properties are recalculated only
            // when a slot was removed.
            for (int i = 0; i < dataHero.HeroEquipSlotList.Count; i++)
            {
                if (dataHero.HeroEquipSlotList[i].type == _slotType)
                {
                    dataHero.HeroEquipSlotList.Remove(dataHero.HeroEquipSlotList[i]);
                    dataHero.CalculateProperties(false);
                    break;
                }
            }
        }

        /// <summary>
        /// 数据英雄穿装备
        /// </summary>
        public static void DataHeroWearEquip(HeroEquip _equip, int _heroID)
        {
            DataHero dataHero = GetHero(_heroID);
            // The slot type comes from the equipment table's Slot value. The Contains test
            // compares this new slot object with the existing ones, so a duplicate is skipped only
            // as far as HeroEquipSlot equality treats the two as equal.
            HeroEquipSlot equipSlot = new HeroEquipSlot((EquipmentType)_equip.refEquipData.Slot, _equip, HeroEquipSlot.SlotState.None);
            if (!dataHero.HeroEquipSlotList.Contains(equipSlot))
            {
                dataHero.HeroEquipSlotList.Add(equipSlot);
            }

            // Recalculates even when the slot was not added.
            dataHero.CalculateProperties(false);
        }

        /// <summary>
        /// 得到英雄已激活套装
        /// </summary>
        public static int GetHeroEquipSuitNum(int _heroID, int _suitID)
        {
            DataHero dataHero = GetHero(_heroID);
            if (dataHero == null)
            {
                return 0;
            }
            RefEquipSuit refItem = RefEquipSuit.GetRefData(_suitID);
            // Counts every pairing of an equipped item with a matching id in the suit's equipId
            // list. Four equipped items, three of them in the list, give 3. An unknown hero gives
            // 0.
            int matchCount = 0;
            for (int i = 0; i < dataHero.HeroEquipSlotList.Count; i++)
            {
                for (int j = 0; j < refItem.equipId.Count; j++)
                {
                    if (dataHero.HeroEquipSlotList[i].Equip.Value.refEquipData.ItemID == refItem.equipId[j])
                    {
                        matchCount++;
                    }
                }
            }

            return matchCount;
        }

        /// <summary>
        /// 得到英雄符卡的数量
        /// </summary>
        public static int GetDataHeroRunsSlotInList(int _heroID, int _slotIndex)
        {
            // Returns the rune id stored at the given slot index, or -1 for an unknown hero.
            // _slotIndex must lie within RuneIds.
            DataHero dataHero = GetHero(_heroID);
            if (dataHero == null)
            {
                CatDebugger.LogError("BizRune.GetRuneIdAtSlot => 当前英雄为空");
                return -1;
            }
            return dataHero.RuneIds[_slotIndex];
        }

        /// <summary>
        /// True when any rune slot holds _runeID. An unknown hero also gives false.
        /// </summary>
        public static bool GetDataHeroIsHaveCurRune(int _heroID, int _runeID)
        {
            DataHero dataHero = GetHero(_heroID);
            if (dataHero == null)
            {
                CatDebugger.LogError("BizRune.GetRuneIdAtSlot => 当前英雄为空");
                return false;
            }
            return dataHero.RuneIds.Contains(_runeID);
        }

        /// <summary>
        /// There are two gates. The hero's level must be below the hero level cap for the current
        /// team level, and at least one of the four listed item ids must be in stock.
        /// </summary>
        public static bool CheckDataHeroCanUseExpBook(int _heroID)
        {
            DataHero dataHero = GetHero(_heroID);
            if (dataHero == null)
            {
                CatDebugger.LogError("当前英雄为空");
                return false;
            }
            if (dataHero.Level.Value >= RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv)
            {
                return false;
            }

            // A positive count of any one of these ids is enough, and the loop returns on the
            // first hit.
            int[] itemList = { 101, 102, 103, 104 };
            for (int i = 0; i < itemList.Length;i++ )
            {
                if (Singleton<ItemManager>.Instance.GetItemNum(itemList[i]) > 0)
                    return true;
            }
           

            return false;
        }

        /// <summary>
        /// 得到当前英雄的武器质墹
        /// </summary>
        public static int GetUniqueWeapon(int _heroID)
        {
            var dataHero = GetHero(_heroID);
            if (dataHero != null)
            {
                // Maps the hero id and weapon level to a config id, then turns that row's quality
                // into the display quality. An unknown hero gives 0.
                int id = RefUniqueWeaponConf.LevelGetQueWeaponID(dataHero.hero_id, dataHero.UniqueWeaponLevel.Value);
                RefUniqueWeaponConf refData = RefUniqueWeaponConf.GetRefData(id);
                return RefUniqueWeaponConf.GetShowQuality(refData.quality);
            }
            return 0;
        }

        /// <summary>
        /// 检查是否可以升级
        /// </summary>
        public static bool CheckUniqueWeapon(int _heroID)
        {
            // Checks run in a fixed order and stop at the first failure: the feature's team level,
            // the maximum weapon level, the hero's level requirement, gold, then each cost item.
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(37).TeamLevelNeed)
                return false;

            DataHero dataHero = GetHero(_heroID);
            int id = RefUniqueWeaponConf.LevelGetQueWeaponID(dataHero.hero_id, dataHero.UniqueWeaponLevel.Value);
            RefUniqueWeaponConf refData = RefUniqueWeaponConf.GetRefData(id);
            //Not max level
            if (dataHero.UniqueWeaponLevel.Value >= RefGeneral.GetIntValue("UniqueMaxLevel", 0))
                return false;

            //hero level
            if (dataHero.Level.Value < refData.levelReq)
                return false;

            //gold count
            if (Singleton<CurrencyMgr>.Instance.GoldCount.Value < refData.costGold)
                return false;

            int sum = 0;
            //weaponid items
            for (int i = 0; i < refData.costItemList.Count; i++)
            {
                // sum is replaced on each pass, so each cost item is compared alone against the
                // count at the same index. Costs [3, 5] with stock [4, 2] fail on the second item.
                sum = Singleton<ItemManager>.Instance.GetItemNum(refData.costItemList[i]);
                if (sum < refData.costItemNum[i])
                    return false;
            }

            return true;
        }

        //完整信息 
        public static BoHeroInfo GetHeroInfo(int _id, bool _withSubscribe = true)
        {
            DataHero dataHero = GetHero(_id);
            if(dataHero == null)
            {
                CatDebugger.Log("要获取的"+_id+"英雄信息为空");
                return null;
            }

            // Builds the full info view. An unknown hero gives null after a log.
            BoHeroInfo boHero = new BoHeroInfo();
            boHero.id = dataHero.hero_id;

            if (_withSubscribe) 
            {
				boHero.AddSubscribe (dataHero.Level.Subscribe (x => {
					boHero.level.Value = x;
				}));

				boHero.AddSubscribe (dataHero.RankLevel.Subscribe (x => {
					boHero.rankLevel.Value = x;
				}));

				boHero.AddSubscribe (dataHero.BreakLevel.Subscribe (x => {
					boHero.breakLevel.Value = x;
				}));

				boHero.AddSubscribe (dataHero.StarLevel.Subscribe (x => {
					boHero.starLevel.Value = x;
				}));

				boHero.AddSubscribe (dataHero.ShardCount.Subscribe (x => {
					boHero.shardCount.Value = x;
				}));

				// The four stats are seeded here because the Properties stream below fires only
				// when an entry is replaced, not when it is subscribed.
				boHero.strength.Value = ( int ) dataHero.Properties [ ActorPropertyType.Strength ];
				boHero.dexterity.Value = ( int ) dataHero.Properties [ ActorPropertyType.Dexterity ];
				boHero.intelligence.Value = ( int ) dataHero.Properties [ ActorPropertyType.Intelligence ];
				boHero.constitution.Value = ( int ) dataHero.Properties [ ActorPropertyType.Constitution ];

				boHero.AddSubscribe (dataHero.FightPower.Subscribe (x => 
                {
				boHero.fightPower.Value = x;
			    }));

				// Replacing any entry in Properties refreshes all four stats, not just the changed
				// key. Adding or removing keys does not trigger it.
				boHero.AddSubscribe (dataHero.Properties.ObserveReplace ().Subscribe (x => {
					boHero.strength.Value = ( int ) dataHero.Properties [ ActorPropertyType.Strength ];
					boHero.dexterity.Value = ( int ) dataHero.Properties [ ActorPropertyType.Dexterity ];
					boHero.intelligence.Value = ( int ) dataHero.Properties [ ActorPropertyType.Intelligence ];
					boHero.constitution.Value = ( int ) dataHero.Properties [ ActorPropertyType.Constitution ];
				}));
			}
            else
            {
				// Snapshot path: the fields are copied once and stay fixed.
				boHero.level.Value = dataHero.Level.Value;

				boHero.rankLevel.Value = dataHero.RankLevel.Value;

				boHero.breakLevel.Value = dataHero.BreakLevel.Value;
				
				boHero.starLevel.Value = dataHero.StarLevel.Value;
				
				boHero.shardCount.Value = dataHero.ShardCount.Value;
				
				boHero.strength.Value = (int)dataHero.Properties[ActorPropertyType.Strength];
				
				boHero.dexterity.Value = (int)dataHero.Properties[ActorPropertyType.Dexterity];
				
				boHero.intelligence.Value = (int)dataHero.Properties[ActorPropertyType.Intelligence];
				
				boHero.constitution.Value = (int)dataHero.Properties[ActorPropertyType.Constitution];
                
                boHero.fightPower.Value = dataHero.FightPower.Value;
                
                boHero.strength.Value = (int)dataHero.Properties[ActorPropertyType.Strength];
                
                boHero.dexterity.Value = (int)dataHero.Properties[ActorPropertyType.Dexterity];
                
                boHero.intelligence.Value = (int)dataHero.Properties[ActorPropertyType.Intelligence];
                
                boHero.constitution.Value = (int)dataHero.Properties[ActorPropertyType.Constitution];
			}

			return boHero;
		}

        /// <summary>
        /// 英雄界面的英雄数据
        /// </summary>
        public static BoHero GetBoHero(int _id ,bool _withSubscribe = true)
        {
            DataHero dataHero = GetHero(_id);
            if (dataHero == null)
            {
                CatDebugger.Log(string.Format( "所指定的{0}英雄不存在", _id) );
                return null;
            }

			BoHero boHero = new BoHero ();

            boHero.id = dataHero.hero_id;

            // Always subscribes first. When _withSubscribe is false, DisposeAll at the end cancels
            // every subscription. What remains is the values pushed on subscribe, as a one-time
            // snapshot.
            boHero.AddSubscribe(dataHero.UniqueWeaponLevel.Subscribe(x =>
            {
                boHero.UniqueWeaponLevel.Value = x;
            }));

            boHero.AddSubscribe(dataHero.Level.Subscribe(x =>
                {
                    boHero.level.Value = x;
                }));

            boHero.AddSubscribe(dataHero.RankLevel.Subscribe(x =>
                {
                    boHero.rankLevel.Value = x;
                
                }));
            
            boHero.AddSubscribe(dataHero.StarLevel.Subscribe(x =>
            {
                boHero.starLevel.Value = x;
            }));
            
            boHero.AddSubscribe(dataHero.Phase.Subscribe(x =>
            {
                boHero.phase.Value = x;
            }));

            boHero.AddSubscribe(dataHero.ShardCount.Subscribe(x =>
            {
                boHero.shardCount.Value = x;

            }));

			boHero.AddSubscribe(dataHero.BreakLevel.Subscribe(x =>
			{
				boHero.BreakLevel.Value = x;
			}));

            // runes starts as a copy of the current rune ids and then follows replace events.
            for(int i=0; i< dataHero.RuneIds.Count; i++)
            {
                boHero.runes.Add(dataHero.RuneIds[i]);
            }

            // Only replacements are followed. e.Index maps directly because runes was filled from
            // RuneIds in the same order and length. Adds or removes on RuneIds are not mirrored.
            boHero.AddSubscribe(dataHero.RuneIds.ObserveReplace().Subscribe(e => 
            {
                boHero.runes[e.Index] = dataHero.RuneIds[e.Index];
            }));

            // Disposing here also stops the rune replacement tracking.
            if (!_withSubscribe)
            {
                boHero.DisposeAll();
            }

            return boHero;
        }

        public static HeroTrainResultData GetHeroTrainData(int _id)
        {
            DataHero dataHero = GetHero(_id);
            // Declared without an initializer, so each branch must assign all five fields before
            // the value can be returned. An unknown hero yields all zeros.
            HeroTrainResultData data;
            if (dataHero == null)
            {
                CatDebugger.Log(string.Format("所指定的{0}英雄不存在", _id));
                data.MaxHp = 0;
                data.PhyAtt = 0;
                data.MagicAtt = 0;
                data.PhyDef = 0;
                data.MagicDef = 0;
            }
            else
            {
                data.MaxHp = dataHero.MaxHpTrainData.Value;
                data.PhyAtt = dataHero.PhyAttTrainData.Value;
                data.MagicAtt = dataHero.MagicAttTrainData.Value;
                data.PhyDef = dataHero.PhyDefTrainData.Value;
                data.MagicDef = dataHero.MagicDefTrainData.Value;
            }
            return data;
        }

        public static string GetHeroTrainTempString(int _id)
        {
            DataHero dataHero = GetHero(_id);
            string trainString;
            if (dataHero == null)
            {
                // An unknown hero reads as an empty string, the same result as a hero whose stored
                // string is empty.
                trainString = string.Empty;
            }
            else
            {
                trainString = dataHero.heroTrainTempString;
            }
            return trainString;
        }

        public static void SetHeroTrainTempString(int _id, string _attrString)
        {
            // For an unknown hero, the write is dropped without a log.
            DataHero dataHero = GetHero(_id);
            if(dataHero != null)
            {
                dataHero.heroTrainTempString = _attrString;
            }
        }

        public static void AddHeroTrainData(int _heroId, HeroTrainResultData _deltaData)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero != null)
            {
                // The deltas are added to the stored totals, so a negative field lowers them.
                // Properties are recalculated once, after all five changes.
                dataHero.MaxHpTrainData.Value += _deltaData.MaxHp;
                dataHero.PhyAttTrainData.Value += _deltaData.PhyAtt;
                dataHero.PhyDefTrainData.Value += _deltaData.PhyDef;
                dataHero.MagicAttTrainData.Value += _deltaData.MagicAtt;
                dataHero.MagicDefTrainData.Value += _deltaData.MagicDef;
                CalculateProperties(_heroId, false);
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
        }

        public static SkillTrainData GetHeroSkillTrainData(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            // A fresh SkillTrainData is the fallback for an unknown hero. Otherwise the hero's
            // stored record replaces it.
            SkillTrainData trainData = new SkillTrainData();

            if (dataHero != null)
            {
                trainData = dataHero.skillTrainData;
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
            return trainData;
        }


        public static void SetSkillTrainData(int _heroId, SkillTrainData _trainData)
        {
            DataHero dataHero = GetHero(_heroId);
            if (dataHero != null)
            {
                // Replaces the hero's whole skill training record. An unknown hero only logs.
                dataHero.skillTrainData = _trainData;
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
        }

        public static int GetHeroBreakLevel(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            // Stays 0 for an unknown hero.
            int level = 0;
            if(dataHero != null)
            {
                level = dataHero.BreakLevel.Value;
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
            return level;
        }

        public static int GetHeroLevel(int _heroId)
        {
            DataHero dataHero = GetHero(_heroId);
            int level = 0;
            if (dataHero != null)
            {
                // An inactive hero reports level 0 whatever its stored Level, the same as an
                // unknown hero.
                level = dataHero.Actived.Value ? dataHero.Level.Value : 0;
            }
            else
            {
                CatDebugger.Log("英雄不存在！");
            }
            return level;
        }

        public static int GetUpgradeStarCost(int _id = -1)
        {
            DataHero heroInfo = null;
            // -1 selects the current hero, and any other id goes through GetHero. Both paths
            // return -1 when no hero is found.
            if (_id == -1)
            {
                if(HeroModule.HeroPersistent.CurrentHero.Value == null)
                {
                    CatDebugger.Log("BizHero.GetUpgradeStarCount => 当前英雄为空");
                    return -1;
                }

                 heroInfo = HeroModule.HeroPersistent.CurrentHero.Value;
            }
            else
            {
                heroInfo = GetHero(_id);
            }

            if( heroInfo == null)
            {
                CatDebugger.Log("英雄为空");
                return -1;
            }

            int phase;
            int star;
            // At the last phase of the current star, the next step is the next star at phase 0,
            // clamped to MaxHeroStarLevel. Star 2 at its max phase 4 goes to (3,0).
            if(heroInfo.Phase.Value == RefStarLevel.GetHeroMaxPhaseLevel(heroInfo.StarLevel.Value))    
            {
                phase = 0;
                star = Mathf.Clamp( heroInfo.StarLevel.Value + 1,0,RefGeneral.GetIntValue("MaxHeroStarLevel",0) );
            }
            else
            {
                // Otherwise the phase moves up within the star, clamped to that star's max phase,
                // so (2,1) goes to (2,2). At the top star the phase is reset to 0.
                phase = Mathf.Clamp(heroInfo.Phase.Value + 1,0, RefStarLevel.GetHeroMaxPhaseLevel(heroInfo.StarLevel.Value) );
                star = heroInfo.StarLevel.Value;

                if(star == RefGeneral.GetIntValue("MaxHeroStarLevel",0))
                {
                    phase = 0;
                }
            }

            // The cost is the CostShard of the target step's row for this hero.
            RefStarLevel refStarLevel = RefStarLevel.GetRefData(heroInfo.hero_id, star, phase);
            return refStarLevel.CostShard;
        }

        public static void SetHeroLevelExp(int _hero_id ,int _level , int _exp)
        {
            DataHero dataHero = GetHero(_hero_id);
            if(dataHero == null)
            {
                CatDebugger.LogError(string.Format("英雄 {0} 为空." ,  _hero_id));
                return;
            }

            // Overwrites level and exp directly with no cap check, unlike AddHeroExp, then
            // recalculates.
            dataHero.Level.Value = _level;
            dataHero.Exp.Value = _exp;
            dataHero.CalculateProperties(false);
        }

        public static bool IsSkillUnlock(int skillId)
        {
            RefSkillLevel reSkill = RefSkillLevel.GetRefData(skillId);
            // A row whose SkillId is 0 counts as no skill and gives false. Otherwise the answer
            // comes from the category overload.
            if(reSkill.SkillId == 0)
            {
                return false;
            }

            SkillCategory skillCategory = reSkill.Category;

            return IsSkillUnlock(skillCategory);
        }

        public static bool IsSkillUnlock(SkillCategory skillCategory)
        {
            // Sets all six unlock flags on ActorInfo to true and returns true for every category.
            // So any skill that has a table row reads as unlocked.
            ActorInfo.Moba1_Unlock = true;
            ActorInfo.Moba2_Unlock = true;
            ActorInfo.SpecialSkill_Unlock = true;

            ActorInfo.Rage1_Unlock = true;
            ActorInfo.Rage2_Unlock = true;
            ActorInfo.Rage3_Unlock = true;

            return true;
        }

        public static int GetSkillLevel(int _actorId, int _skillId)
        {
            //临时存在的小舞代码
            if(_actorId == 1151)
            {
                // Id 1151 is redirected to hero 115, and the skill id keeps its last two digits
                // under the new prefix. Skill 115103 has remainder 3 and becomes 11503.
                _actorId = 115;
                int _index  = _skillId %100;
                _skillId = _actorId * 100 + _index;
            }

            // Stays -1 for an unknown hero and for a category outside the six handled below.
            int skillLevel = -1;
            DataHero dataHero = GetHero(_actorId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("英雄 {0} 为空." , _actorId));
                return skillLevel;
            }

            RefSkillLevel reSkill = RefSkillLevel.GetRefData(_skillId);
            SkillCategory _skillSoltType = reSkill.Category;

            // Each skill category maps to one level field of the hero's skill training record.
            switch (_skillSoltType)
            {
                case SkillCategory.MobaSkill01:
                    skillLevel = dataHero.skillTrainData.mobaLevel01;
                    break;
                case SkillCategory.MobaSkill02:
                    skillLevel = dataHero.skillTrainData.mobaLevel02;
                    break;
                case SkillCategory.RageSkill01:
                    skillLevel = dataHero.skillTrainData.rageLevel01;
                    break;
                case SkillCategory.RageSkill02:
                    skillLevel = dataHero.skillTrainData.rageLevel02;
                    break;
                case SkillCategory.RageSkill03:
                    skillLevel = dataHero.skillTrainData.rageLevel03;
                    break;
                case SkillCategory.SpecialSkill:
                    skillLevel = dataHero.skillTrainData.specialLevel;
                    break;
            }
            return skillLevel;
        }

        public static bool IsSkillUnlock(int _actorId, int _skillId, int _level)
        {
            //临时存在的小舞代码
            if(_actorId == 1151)
            {
                // Same redirect as in GetSkillLevel.
                _actorId = 115;
                int _index  = _skillId %100;
                _skillId = _actorId * 100 + _index;
            }

            int heroLevel = 0;
            DataHero dataHero = GetHero(_actorId);
            if (dataHero == null)
            {
                CatDebugger.LogError(string.Format("英雄 {0} 为空.", _actorId));
                return false;
            }

            heroLevel = dataHero.Level.Value;


            int level = _level;
            RefSkillLevel reSkill = RefSkillLevel.GetRefData(_skillId);
            SkillCategory _skillSoltType = reSkill.Category;
            // The unlock row is chosen by the requested skill level, and the category picks the
            // column holding the hero level needed. A category outside the six keeps the default
            // need of 1.
            RefSkillUnlock reSkillUnlock = RefSkillUnlock.GetRefData(level);
            int heroLevelNeed = 1;

            switch (_skillSoltType)
            {
                case SkillCategory.MobaSkill01:
                    heroLevelNeed = reSkillUnlock.MobaNeed1;
                    break;
                case SkillCategory.MobaSkill02:
                    heroLevelNeed = reSkillUnlock.MobaNeed2;
                    break;
                case SkillCategory.RageSkill01:
                    heroLevelNeed = reSkillUnlock.RageNeed1;
                    break;
                case SkillCategory.RageSkill02:
                    heroLevelNeed = reSkillUnlock.RageNeed2;
                    break;
                case SkillCategory.RageSkill03:
                    heroLevelNeed = reSkillUnlock.RageNeed3;
                    break;
                case SkillCategory.SpecialSkill:
                    heroLevelNeed = reSkillUnlock.SpecialSkillNeed;
                    break;
            }

            // Unlocked when the hero's level meets the need. A need of 20 gives true at level 25
            // and false at level 19.
            if (heroLevel >= heroLevelNeed)
            {
                return true;
            }
            return false;
        }

        public static void AddHeroExp( int _hero_id , int _expValue )
        {
            CatDebugger.Log("调用了AddHeroExp方法.");
            DataHero dataHero = GetHero(_hero_id);

            RefPlayerExp refPlayerData = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
            // A hero already at the cap derived from the team level gains nothing, and the
            // experience is dropped.
            if (dataHero.Level.Value >= refPlayerData.heroLv) 
            {
                CatDebugger.Log("英雄等级不能大于队伍等级.");
                return;           
            }

            
            int remainExp = _expValue;
            // Each pass takes the exp still missing for the current level out of the remainder.
            // Example: level 10 needs 100 and the hero holds 40. Adding 150 spends 60 to reach
            // level 11 with 90 left. If level 11 needs 120, the remainder goes to -30 and Exp
            // becomes 120 - 30 = 90.
            while(true)
            {
                RefExp refCurrentExp = RefExp.GetRefData(dataHero.Level.Value);
                int minusRemainExp = remainExp - ( refCurrentExp.ActorExp - dataHero.Exp.Value );

                // 经验可以升级
                if (minusRemainExp >= 0)
                {
                    // 将经验增加到可以升级了
                    remainExp = minusRemainExp;

                    //检查升级是不是已经达到队伍的英雄等级了，如果超出等级就不给加经验了并退出
                    if(dataHero.Level.Value + 1 >= refPlayerData.heroLv) 
                    {
                        // Reaching the cap sets level to the cap with 0 exp and discards any
                        // remainder. With a cap of 12, a hero at level 11 ends at 12 and whatever
                        // was left is lost.
                        dataHero.Level.Value = refPlayerData.heroLv;
                        dataHero.Exp.Value = 0;
                        dataHero.CalculateProperties(false);
                        CatDebugger.Log("英雄等级已经达到队伍等级.");
                        return;
                    }
                    
                    //升级了，记得要重新更新一遍属性。
                    dataHero.Level.Value += 1;
                    dataHero.Exp.Value = 0;
                    // Properties are recalculated once for each level gained.
                    dataHero.CalculateProperties(false);
                    CatDebugger.Log("英雄升级 : " + dataHero.Level.Value);
                }
                // 不能升级了
                else
                {
                    // 那么经验就增加到这个值
                    dataHero.Exp.Value = refCurrentExp.ActorExp + minusRemainExp;
                    break;
                }
            }
        }

        static DataHero GetHero(int _id)
        {
            // A linear scan of HeroList, so a hero is found only if its id is listed there. The
            // object itself is then read from HeroDict. Otherwise the result is null.
            for (int i = 0; i < HeroModule.HeroPersistent.HeroList.Count; i++)
            {
                if (HeroModule.HeroPersistent.HeroList[i] == _id)
                {
                    return HeroModule.HeroPersistent.HeroDict[HeroModule.HeroPersistent.HeroList[i]];
                }
            }

            return null;
        }

        /// <summary>
        /// 取得英雄的战斗力
        /// </summary>
        public static int GetFightPower(int _hero_id)
        {
            DataHero dataHero = GetHero(_hero_id);

            // -1 marks an unknown hero.
            if(dataHero == null)
            {
                CatDebugger.LogError("获取战斗力失败 ：英雄 id " + _hero_id);
                return -1;
            }

            return dataHero.FightPower.Value;
        }

        /// <summary>
        /// 查找当前激活英雄的某个属性
        /// </summary>
        public static int GetProperty(ActorPropertyType _type)
        {
            // Reads the current hero's computed property cut down to int, or -1 when there is no
            // current hero.
            if(HeroModule.HeroPersistent.CurrentHero.Value == null)
            {
                CatDebugger.LogError("BizHero.IsCanUpgradeRank => 当前英雄为空");
                return -1;
            }

            return (int)HeroModule.HeroPersistent.CurrentHero.Value.Properties[_type];
        }

        public static int GetProperty(int _hero_id , ActorPropertyType _type)
        {
            // 先写死，战神装备
            if (_hero_id == 1151) {
                // Id 1151 is read as hero 115, matching the redirect in the skill helpers.
                _hero_id = 115;
            }
            DataHero dataHero = GetHero(_hero_id);

            if(dataHero == null)
            {
                CatDebugger.LogError("GetProperty ：英雄 id " + _hero_id);
                return -1;
            }

            return (int)dataHero.Properties[_type];
        }

        public static int GetBasicProperty(int _actorId , ActorPropertyType _type)
        {
            DataHero hero = null;
            // Looks up HeroDict directly, so heroes absent from HeroList are still found here,
            // unlike in the GetHero-based helpers.
            HeroModule.HeroPersistent.HeroDict.TryGetValue(_actorId,out hero);

            if(hero == null)
            {
                CatDebugger.LogError(string.Format("没有找到这个英雄，Id：{0}" , _actorId));
                return -1;
            }

            return (int)hero.BasicProperties[_type];
        }

        public static int GetInternalProperty(int _actorId , ActorPropertyType _type)
        {
            DataHero hero = null;
            // The same direct HeroDict lookup, reading InternalProperties instead.
            HeroModule.HeroPersistent.HeroDict.TryGetValue(_actorId,out hero);

            if(hero == null)
            {
                CatDebugger.LogError(string.Format("没有找到这个英雄，Id：{0}" , _actorId));
                return -1;
            }

            return (int)hero.InternalProperties[_type];
        }

        /// <summary>
        /// 获取英雄属性 （用不到不要调用进来）
        /// </summary>
        public static int GetHeroArrayProperty(int _hero_id , ActorPropertyType _type)
        {
            // 先写死，战神装备
            if (_hero_id == 1151) {
                _hero_id = 115;
            }
            DataHero dataHero = GetHero(_hero_id);

            if(dataHero == null)
            {
                CatDebugger.LogError("GetProperty ：英雄 id " + _hero_id);
                return -1;
            }

            // A missing key gives 0, while an unknown hero gives -1.
            if(dataHero.HeroArrayProperties.ContainsKey(_type))
            {
                return (int)dataHero.HeroArrayProperties[_type];
            }

            return 0;
        }

        /// <summary>
        /// 判断当前英雄是否可突破
        /// </summary>
        public static bool IsCanUpgradeRank(int _heroid = 0)
        {
            DataHero heroInfo = null;
            // 0 selects the current hero. Any other id goes through GetHero.
            if(_heroid == 0)
            {
                if(HeroModule.HeroPersistent.CurrentHero.Value == null)
                {
                    CatDebugger.LogError("BizHero.IsCanUpgradeRank => 当前英雄为空");
                    return false;
                }
                else
                {
                    heroInfo = HeroModule.HeroPersistent.CurrentHero.Value;
                }
            }
            else
            {
                heroInfo = GetHero(_heroid);
            }
            if(heroInfo == null)
            {
                CatDebugger.LogError("BizHero.IsCanUpgradeRank => "+ _heroid+"英雄为空");
                return false;
            }

            // A hero already at MaxHeroRankLevel cannot go further.
            if(heroInfo.RankLevel.Value == RefGeneral.GetIntValue("MaxHeroRankLevel",0))  
            {
                return false;
            }

            RefRankInfo refRankInfo = RefRankInfo.GetRefData(heroInfo.hero_id,heroInfo.RankLevel.Value);
            // Every rune slot from index 0 up to the rank row's RuneID count must be non-zero.
            // Slots are checked by position only, not against the ids the row lists, so a row with
            // 4 entries needs slots 0 to 3 filled.
            for(int i=0 ;i < refRankInfo.RuneID.Count;i++)
            {
                if(heroInfo.RuneIds [i] == 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
