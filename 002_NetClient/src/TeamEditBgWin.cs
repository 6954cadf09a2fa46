/*
 * Shows up to three hero models on a team-edit background, one per slot (middle, left, right),
 * each placed under a drag handle taken from the "TeamEditExhibition" object. OnPreOpen loads that
 * exhibition, collects its three handles and enables the team-edit camera. AddSubscribe then binds
 * each slot's mInHeroId stream in TeamEditBiz.mHeroOrderList to a per-slot handler. Each handler
 * releases the slot's current actor and then loads, scales and poses a new one. The handlers index
 * handles 0 to 2, so they need OnPreOpen to have filled the list. Closing clears the handles and
 * camera, and after close every held actor is released.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class TeamEditBgWin : UIBaseWindow
{
    #region Fields

    GameObject mGoHeroRoot;

    Actor mActorMin;
    Actor mActorLeft;
    Actor mActorRight;

    int mMinHeroId;
    int mLeftHeroId;
    int mRightHeroId;

    TeamEditBiz mTeamEditBiz;

    /// <summary>
    /// Index 0 is the middle slot, 1 the left and 2 the right; filled on each open and emptied on
    /// close.
    /// </summary>
    List<GameObject> mHeroDragHandles=new List<GameObject>();

    #endregion


    #region Public Methods

    public GameObject GetDragHandler(int index)
    {
        // Returns null for indexes past the end, for example index 3 when three handles are held.
        if (index >= mHeroDragHandles.Count)
        {
            return null;
        }

        return mHeroDragHandles[index];
    }

    #endregion


    #region Override Methods

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        mGoHeroRoot = gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        GameObject teameditObj = null;
        if (teameditObj == null)
        {
            // Loads the exhibition first, so the lookup by name below can find it.
            Singleton<UIWindowController>.Instance.LoadTeamEditExhibition();
            teameditObj = GameObject.Find("TeamEditExhibition");
        }

        // Children named "0", "1" and "2" become list entries 0 to 2 in that order, with their
        // scale reset to one.
        for (int i = 0; i < 3; ++i)
        {
            mHeroDragHandles.Add(teameditObj.transform.Find(i.ToString()).gameObject);
            mHeroDragHandles[i].transform.localScale = Vector3.one;
        }

        CameraManager.TeamEditCamera.enabled = true;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // OnPreOpen appends to this list, so without clearing it a second open would hold six
        // entries and indexes 0 to 2 would still point at the old handles.
        mHeroDragHandles.Clear();

        CameraManager.TeamEditCamera.enabled = false;
    }

    /// <summary>
    /// Gives each slot's actor back to UIActorManager under the hero id it was requested with and
    /// stops SFXPlay on it. The fields are then zeroed so the next open starts with empty slots.
    /// </summary>
    protected override void OnAfterClose()
    {
        if (mActorMin != null)
        {
            Singleton<UIActorManager>.Instance.Release(mMinHeroId, mActorMin);
            Singleton<SFXPlay>.Instance.Stop(mActorMin.gameObject);

            mMinHeroId = 0;
            mActorMin = null;
        }

        if (mActorLeft != null)
        {
            Singleton<UIActorManager>.Instance.Release(mLeftHeroId, mActorLeft);
            Singleton<SFXPlay>.Instance.Stop(mActorLeft.gameObject);

            mLeftHeroId = 0;
            mActorLeft = null;
        }

        if (mActorRight != null)
        {
            Singleton<UIActorManager>.Instance.Release(mRightHeroId, mActorRight);
            Singleton<SFXPlay>.Instance.Stop(mActorRight.gameObject);

            mRightHeroId = 0;
            mActorRight = null;
        }

        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The Subscribe calls below dereference mTeamEditBiz, so windowBiz has to be a TeamEditBiz
        // here.
        mTeamEditBiz = windowBiz as TeamEditBiz;

        for (int i = 0; i < mHeroDragHandles.Count; ++i)
        {
            mHeroDragHandles[i].SetActive(true);
        }

        //中间选择了英雄
        subscribe.Add(mTeamEditBiz.mHeroOrderList[0].mInHeroId.Subscribe(x =>
            {
                OnMiddleSelectedChange(x);
            }));

        //左边英雄改变
        subscribe.Add(mTeamEditBiz.mHeroOrderList[1].mInHeroId.Subscribe(x =>
            {
                OnLeftHeroChange(x);
            }));

        //右边英雄改变
        subscribe.Add(mTeamEditBiz.mHeroOrderList[2].mInHeroId.Subscribe(x =>
            {
                OnRightHeroChange(x);
            }));
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
    }


    #endregion

    #region Helper Methods

    /// <summary>
    /// Frees the middle actor and returns, leaving the slot empty, when id is 0 or below. Here the
    /// id is stored before loading, so after a failed load mMinHeroId keeps it while mActorMin is
    /// null. The left and right handlers store the id only after a successful load.
    /// </summary>
    void OnMiddleHeroChange(HeroModule.BoHeroInfoStruct heroInfo)
    {
        if (mActorMin != null)
        {
            Singleton<UIActorManager>.Instance.Release(mMinHeroId, mActorMin);
            Singleton<SFXPlay>.Instance.Stop(mActorMin.gameObject);

            mActorMin = null;
            mMinHeroId = 0;
        }

        if (heroInfo.id <= 0) return;

        mMinHeroId = heroInfo.id;

        mActorMin = LoadActor(heroInfo.id, mHeroDragHandles[0].transform);

        if (mActorMin == null)
        {
            CatDebugger.LogError("加载不到角色模型" + heroInfo.id);
            return;
        }

        var data = RefActor.GetRefData(heroInfo.id);

        // The table value is a percentage: HeroInfoWinActorScale 150 gives scale 1.5 and
        // localScale (1.5, 1.5, 1.5).
        float scale = data.HeroInfoWinActorScale * 0.01f;

        mActorMin.transform.localScale = new Vector3(1, 1, 1) * scale;
        // Puts the model at the handle's origin with zero world rotation, whatever pose the actor
        // had before.
        mActorMin.transform.localPosition = Vector3.zero;
        mActorMin.transform.eulerAngles = new Vector3(0, 0, 0);

        mActorMin.gameObject.SetActive(true);

        //调整粒子系统 因为要缩放了 防止显示不正常
        var particles = mActorMin.GetComponentsInChildren<ParticleSystem>(true);
        if (particles != null)
        {
            for (int j = 0; j < particles.Length; ++j)
            {
                // Multiplies particle size and speed by the model's scale, including inactive
                // children. For example, startSize 2 at scale 1.5 becomes 3.
                particles[j].startSize *= scale;
                particles[j].startSpeed *= scale;
            }
        }
    }

    /// <summary>
    /// Does the same steps as the middle slot for handle 1.
    /// </summary>
    void OnLeftHeroChange(HeroModule.BoHeroInfoStruct heroInfo)
    {
        if (mActorLeft != null)
        {
            Singleton<UIActorManager>.Instance.Release(mLeftHeroId, mActorLeft);
            Singleton<SFXPlay>.Instance.Stop(mActorLeft.gameObject);

            mActorLeft = null;
            mLeftHeroId = 0;
        }

        if (heroInfo.id <= 0) return;

        mActorLeft = LoadActor(heroInfo.id, mHeroDragHandles[1].transform);

        if (mActorLeft == null)
        {
            CatDebugger.LogError("加载不到角色模型" + heroInfo.id);
            return;
        }

        mLeftHeroId = heroInfo.id;

        var data = RefActor.GetRefData(heroInfo.id);

        var scale = data.HeroInfoWinActorScale * 0.01f;

        mActorLeft.transform.localScale = new Vector3(1, 1, 1) * scale;
        mActorLeft.transform.localPosition = Vector3.zero;
        mActorLeft.transform.eulerAngles = new Vector3(0, 0, 0);

        mActorLeft.gameObject.SetActive(true);


        //调整粒子系统 因为要缩放了 防止显示不正常
        var particles = mActorLeft.GetComponentsInChildren<ParticleSystem>(true);
        if (particles != null)
        {
            for (int j = 0; j < particles.Length; ++j)
            {
                particles[j].startSize *= scale;
                particles[j].startSpeed *= scale;
            }
        }
    }

    /// <summary>
    /// Does the same steps as the middle slot for handle 2.
    /// </summary>
    void OnRightHeroChange(HeroModule.BoHeroInfoStruct heroInfo)
    {
        if (mActorRight != null)
        {
            Singleton<UIActorManager>.Instance.Release(mRightHeroId, mActorRight);
            Singleton<SFXPlay>.Instance.Stop(mActorRight.gameObject);

            mActorRight = null;
            mRightHeroId = 0;
        }

        if (heroInfo.id <= 0) return;

        mActorRight = LoadActor(heroInfo.id, mHeroDragHandles[2].transform);

        if (mActorRight == null)
        {
            CatDebugger.LogError("加载不到角色模型" + heroInfo.id);
            return;
        }

        var data = RefActor.GetRefData(heroInfo.id);

        mRightHeroId = heroInfo.id;
        var scale = data.HeroInfoWinActorScale * 0.01f;

        mActorRight.transform.localScale = new Vector3(1, 1, 1) * scale;
        mActorRight.transform.localPosition = Vector3.zero;
        mActorRight.transform.eulerAngles = new Vector3(0, 0, 0);

        mActorRight.gameObject.SetActive(true);

        //调整粒子系统 因为要缩放了 防止显示不正常
        var particles = mActorRight.GetComponentsInChildren<ParticleSystem>(true);
        if (particles != null)
        {
            for (int j = 0; j < particles.Length; ++j)
            {
                particles[j].startSize *= scale;
                particles[j].startSpeed *= scale;
            }
        }
    }

    /// <summary>
    /// Requests an actor by hero id from UIActorManager and, when one is returned, parents it to
    /// the handle and sets its exhibition display and weapon effect. It then swaps in an animator
    /// controller from LocalAssetMgr.ChangeAnimation and plays "Show". A null request is returned
    /// unchanged with no setup, and the caller logs the error.
    /// </summary>
    Actor LoadActor(int id, Transform parent)
    {
        RefActor actor = RefActor.GetRefData(id);

        Actor goTmp = Singleton<UIActorManager>.Instance.Request(id);
        if (goTmp != null)
        {
            goTmp.transform.SetParent(parent);

            // 设置特殊对象显示
            goTmp.Exhibition(true, actor, ActorMatType.InGame);
            // 显示武器行动模型
            goTmp.ShowWeaponEffect(actor, -1);
            goTmp.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(
                id, goTmp.Animator, "NoneShow", "Victory_1");

            goTmp.Animator.Play("Show");

            goTmp.DeadGroundHeight = true;
        }

        return goTmp;
    }

    /// <summary>
    /// An id of -1 passes a new, blank BoHeroInfoStruct so the handler releases the middle actor;
    /// the slot stays empty when that id is 0 or below. Any other id is ignored in favour of
    /// order.mHeroInfo, so that info must already be current when the stream fires.
    /// </summary>
    void OnMiddleSelectedChange(int heroId)
    {
        HeroOrder order = mTeamEditBiz.mHeroOrderList[0];
        if (heroId == -1)
        {
            OnMiddleHeroChange(new HeroModule.BoHeroInfoStruct());
        }
        else
        {
            OnMiddleHeroChange(order.mHeroInfo);
        }
    }

    /// <summary>
    /// Follows the same -1 rule as the middle slot, using order 1.
    /// </summary>
    void OnLeftHeroChange(int heroId)
    {
        HeroOrder order = mTeamEditBiz.mHeroOrderList[1];
        if (heroId == -1)
        {
            OnLeftHeroChange(new HeroModule.BoHeroInfoStruct());
        }
        else
        {
            OnLeftHeroChange(order.mHeroInfo);
        }
    }

    /// <summary>
    /// Follows the same -1 rule as the middle slot, using order 2.
    /// </summary>
    void OnRightHeroChange(int heroId)
    {
        HeroOrder order = mTeamEditBiz.mHeroOrderList[2];
        if (heroId == -1)
        {
            OnRightHeroChange(new HeroModule.BoHeroInfoStruct());
        }
        else
        {
            OnRightHeroChange(order.mHeroInfo);
        }
    }

    #endregion

}
