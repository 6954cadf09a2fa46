/*
 * Each actor's mark manager keeps stacking marks that expire over time. The constructor registers
 * Updata with GameTimer, and Clear unregisters it and clears every mark. On each frame, each Mark
 * adds Time.deltaTime and clears itself after its data's duration, which also unlists it. Adding
 * an existing mark id raises its level up to maxTimes. GetMarkLevel returns 0 for an absent id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Actor印记管理器
/// </summary>
public class ActorMarksManager
{
    private ActorInfo parent;
    private List<Mark> markList = new List<Mark>();

    public ActorMarksManager(ActorInfo _parent)
    {
        parent = _parent;
        GameTimer.Instance.UpdateCallBack.Add(Updata);              
    }

    public ActorInfo Parent
    {
        get { return parent; }
    }

    private void Updata(float _delta)
    {
        if (parent == null || parent.IsDead())
        {
            return;
        }

        // Runs backwards because Mark.Updata can call Clear, which removes that mark from
        // markList.
        for (int i = markList.Count - 1; i >= 0; i--)
        {
            markList[i].Updata();
        }
    }

    /// <summary>
    /// 清理,要干掉 Actor 的时候记得调用
    /// </summary>
    public void Clear()
    {
        //使用了Gamebase的地方就加上判断。因为Game关闭时时不用移除这些东西的。
        if (GameBase.IsValid())
        {
            GameTimer.Instance.UpdateCallBack.Del(Updata);
        }

        // Runs backwards because Mark.Clear calls DelMark and shrinks markList during the loop.
        for (int i = markList.Count - 1; i >= 0; i--)
        {
            markList[i].Clear();
        }
        markList.Clear();
        parent = null;
    }

    public void AddMark(int _id)
    {
        for (int i = 0; i < markList.Count; i++)
        {
            if (markList[i].refdata.id == _id)
            {
                // Stacking only raises the level and leaves duration untouched. With maxTimes 3, a
                // mark at level 3 stays at 3.
                markList[i].SetMarkLevel(markList[i].level + 1);
                return; 
            }
        }

        //没有则新加个印记
        markList.Add(new Mark(parent, _id));
    }

    public void DelMark(Mark _mark)
    { 
        if (markList.Contains(_mark))
        {
            markList.Remove(_mark);
        }
    }

    public int GetMarkLevel(int _id)
    {
        for (int i = 0; i < markList.Count; i++)
        {            
            if (markList[i].refdata.id == _id)
            {
                return markList[i].level;
            }
        }
        return 0;
    }
}

public class Mark 
{
    private ActorInfo parent = null;
    public  Refmarks refdata = null;
    public  int   level = 0;
    private float   duration = 0;
    private EffectCtrl Go_MarkEffect;

    public Mark(ActorInfo _parent, int _id)
    {
        Init(_parent,_id);
    }

    public ActorInfo Parent
    {
        get { return parent; }
    }

    private void Init(ActorInfo _parent, int _id)
    {
        parent = _parent;
        refdata = Refmarks.GetRefData(_id);
        level = 1; 

        if (Go_MarkEffect != null)
        {
            Go_MarkEffect.Destroy();
        }
        Go_MarkEffect = SFXPlay.Instance.Play(_parent.Actor.gameObject, refdata.effectId, 1, true, false);
    }


    public void Updata()
    {
        if (parent == null || parent.IsDead() || refdata == null)
        {
            return;
        }
        // Time counts from creation and is never reset, even when the mark stacks.
        duration += Time.deltaTime;
        if (duration > refdata.duration)
        {
            Clear();
        }
    }

    /// <summary>
    /// 清理,要干掉 Actor 的时候记得调用
    /// </summary>
    public void Clear()
    {
        parent.MarksMgr.DelMark(this);
        if (Go_MarkEffect != null)
        {
            Go_MarkEffect.Destroy();
        }
        parent = null;
    }

    public void SetMarkLevel(int _level)
    {
        level = Mathf.Min(refdata.maxTimes,_level);
    }
}
