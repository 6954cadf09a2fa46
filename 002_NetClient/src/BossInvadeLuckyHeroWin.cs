/*
 * Window listing lucky heroes for the boss invasion. In AddSubscribe it takes its hero list from
 * the window biz and draws one controller per hero. Heroes the player has activated show their
 * level, rank, star and break data from the hero module; other heroes show only their id and
 * ratio. The confirm button and the escape key both close the window. The button listener is added
 * after opening and removed before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 
/// 类说明:
/// Boss入侵幸运英雄界面
/// 
/// Version: 1.1
/// 
/// Date: 2016/6/23
/// </summary>
public class BossInvadeLuckyHeroWin : UIBaseWindow,IEscapeClickHandler
{
    GameObject goContainer;
    Button btnEnsure;

    /// <summary>
    /// Grows as needed and is never shrunk, so controllers left over from a longer list are hidden,
    /// not destroyed.
    /// </summary>
    List<BossInvadeLuckyHeroController> controllerList;

    BossInvadeLuckyHeroBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        this.goContainer = this.transform.Find("Go_LuckyHero/Go_HeroList/Go_ScrollRect/Go_List").gameObject;
        this.btnEnsure = this.gameObject.GetChildControl<Button>("Go_LuckyHero/Btn_Ok");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The as-cast gives null if the window was opened with another biz type.
        this.biz = this.windowBiz as BossInvadeLuckyHeroBiz;

        // Drawing happens here, once the biz is available.
        this.DrawLuckyHero();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        this.btnEnsure.onClick.AddListener(this.BtnEnsure_OnClick);
    }

    protected override void OnPreClose()
    {
        this.btnEnsure.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    void BtnEnsure_OnClick()
    {
        UIWindowController.Instance.CloseWindow(this.GetType().Name, true);
    }

    void DrawLuckyHero()
    {
        List<BossChallengeLuckyHero> _heroList = this.biz.luckyHeroes;

        // LoadController is called first, so there is at least one controller per hero before the
        // loop binds them by index.
        this.LoadController(_heroList.Count, this.goContainer.transform);

        for(int i = 0; i < this.controllerList.Count; i++)
        {
            if(i < _heroList.Count)
            {
                this.controllerList[i].gameObject.SetActive(true);

                BossChallengeLuckyHero _hero = _heroList[i];

                // Owned heroes read their stats from the hero module; unowned ones pass only the
                // id and ratio from the invasion data.
                bool _isOwn = HeroModule.BizHero.IsHeroActived(_hero.id);
            
                if(_isOwn)
                {
                    HeroModule.BoHeroInfoStruct _boHero = HeroModule.BizHero.GetBoHeroData(_hero.id);
                    this.controllerList[i].DrawOwnHeroInfo(_boHero.id, _boHero.level, _boHero.rankLevel, _boHero.starLevel, _boHero.breakLevel, _hero.ratio);
                }
                else
                {
                    this.controllerList[i].DrawUnOwnHeroInfo(_hero.id, _hero.ratio);
                }
            }
            else
            {
                // Surplus controllers are hidden, e.g. 6 controllers for 4 heroes hides the last
                // 2.
                this.controllerList[i].gameObject.SetActive(false);
            }
        }
    }

    void LoadController(int _count, Transform _parent)
    {
        this.controllerList = this.controllerList == null ? new List<BossInvadeLuckyHeroController>() : this.controllerList;
        // Only the shortfall is instantiated: with 3 controllers and 5 heroes, 2 prefab copies are
        // created and parented to the container.
        int _nowCount = this.controllerList.Count;

        if (_count > _nowCount)
        {
            int _more = _count - _nowCount;
            GameObject _prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_BossInvadeLuckyHero", false, true);

            GameObject _item;
            for (int i = 0; i < _more; i++)
            {
                _item = GameObject.Instantiate(_prefab);
                _item.transform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
                this.controllerList.Add(_item.GetComponent<BossInvadeLuckyHeroController>());
            }
        }
    }

    public bool OnEscapeClick()
    {
        // Handles escape only while fully opened; returning false leaves the key to other
        // handlers.
        if (this.windowState == WindowState.Opened)
        {
            BtnEnsure_OnClick();
            return true;
        }

        return false;
    }
}
