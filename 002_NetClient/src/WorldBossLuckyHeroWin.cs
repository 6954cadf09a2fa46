/*
 * Result window that lists the world boss lucky heroes held in the window's WorldBossBiz.
 * AddSubscribe takes the biz and draws the list at once. LoadController builds up a pool of
 * BossInvadeLuckyHeroController rows, and DrawLuckyHero fills one row per hero and hides any rows
 * left over. The OK button, or Escape while the window is open, closes the window.
 */
using System.Collections.Generic;
using NetClient;
using UnityEngine.UI;
using UnityEngine;
using System;
using UnityEngine.Events;

public class WorldBossLuckyHeroWin : UIBaseWindow, IEscapeClickHandler
{
    GameObject goContainer;
    Button btnEnsure;

    /// <summary>
    /// Pool of row controllers reused across opens. It only grows, and rows beyond the current hero
    /// count are hidden, not destroyed.
    /// </summary>
    List<BossInvadeLuckyHeroController> controllerList;
    WorldBossBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goContainer     = transform.                    Find("Go_LuckyHero/Go_HeroList/Go_ScrollRect/Go_List").gameObject;
        btnEnsure       = gameObject.                   GetChildControl<Button>("Go_LuckyHero/Btn_Ok");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The biz must be a WorldBossBiz with luckyHero filled before this runs, because
        // DrawLuckyHero reads it straight away.
        biz = windowBiz as WorldBossBiz;

        DrawLuckyHero();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEnsure.onClick.AddListener(BtnEnsure_OnClick);
    }

    protected override void OnPreClose()
    {
        btnEnsure.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    void BtnEnsure_OnClick()
    {
        // Closes by the runtime type name, so the window must be registered under its class name.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }

    private void DrawLuckyHero()
    {
        List<BossLuckyHero> luckyHeroList = biz.luckyHero;
        // Makes sure the pool has at least one row per hero before the loop below fills the rows.
        LoadController(luckyHeroList.Count, goContainer.transform);

        // Iterates over the whole pool, not the hero list, so leftover rows from an earlier,
        // longer list get hidden. Example: 5 pooled rows and 3 heroes show rows 0 to 2 and hide
        // rows 3 and 4.
        for (int index = 0; index < controllerList.Count; index++)
        {
            if (index < luckyHeroList.Count)
            {
                controllerList[index].gameObject.SetActive(true);
                BossLuckyHero luckyHero = luckyHeroList[index];
                // An owned hero is drawn with its live level, rank, star and break data. An
                // unowned one is drawn from its id only. Both show the hero's _atk_fix.
                bool isOwn = HeroModule.BizHero.IsHeroActived(luckyHero._hero_id);
                if (isOwn)
                {
                    HeroModule.BoHeroInfoStruct heroInfo = HeroModule.BizHero.GetBoHeroData(luckyHero._hero_id);
                    controllerList[index].DrawOwnHeroInfo(heroInfo.id, heroInfo.level, heroInfo.rankLevel, heroInfo.starLevel, heroInfo.breakLevel, luckyHero._atk_fix);
                }
                else
                {
                    controllerList[index].DrawUnOwnHeroInfo(luckyHero._hero_id, luckyHero._atk_fix);
                }
            }
            else
            {
                controllerList[index].gameObject.SetActive(false);
            }
        }
    }

    void LoadController(int _count, Transform _parent)
    {
        controllerList = controllerList ?? new List<BossInvadeLuckyHeroController>();
        int exictCount = controllerList.Count;
        // Only the shortfall is instantiated. Example: 3 rows exist and 5 are needed, so 2 are
        // created. If enough rows exist, nothing is loaded.
        if (_count > exictCount)
        {
            int needCount = _count - exictCount;
            GameObject luckyPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_BossInvadeLuckyHero", false, true);
            GameObject luckyHeroGo = null;

            for (int i = 0; i < needCount; i++)
            {
                luckyHeroGo = Instantiate(luckyPrefab);
                // Each new row is parented with zero position, identity rotation and unit scale.
                luckyHeroGo.transform.SetParentEx(_parent, Vector3.zero, Quaternion.identity, Vector3.one);
                controllerList.Add(luckyHeroGo.GetComponent<BossInvadeLuckyHeroController>());
            }
        }
    }

    public bool OnEscapeClick()
    {
        // Escape acts only while the window is fully open and then closes it like the OK button.
        if (windowState == WindowState.Opened)
        {
            BtnEnsure_OnClick();
            return true;
        }

        return false;
    }
}
