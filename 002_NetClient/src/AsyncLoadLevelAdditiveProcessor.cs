/*
 * Preload requests queued through PushLevelAdditive are drained one entry per LateUpdate, but only
 * after the delay coroutine started by StartLoad sets allowLoad. Each LateUpdate measures the
 * wall-clock ticks since the previous LateUpdate and skips the frame when that gap exceeds a limit
 * chosen by Application.targetFrameRate. Each dequeued entry is dispatched by its type to a
 * LocalAssetMgr or UIWindowController preload call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 工程文件夹，关卡附加预加载队列中的单项数据结构
/// </summary>
public struct LevelAdditiveData
{
    /// <summary>
    /// Selects which preload call LateUpdate makes; ActorModel and Breakable use ID, the other
    /// handled types use Name.
    /// </summary>
    public LevelAdditiveType    Type;
    public int                  ID;
    public string               Name;

    /// <summary>
    /// ID-keyed entry; Name is set to an empty string.
    /// </summary>
    public LevelAdditiveData( LevelAdditiveType _type, int _id )
    {
        Type    = _type;
        ID      = _id;
        Name    = string.Empty;
    }

    /// <summary>
    /// Name-keyed entry; ID is set to 0.
    /// </summary>
    public LevelAdditiveData( LevelAdditiveType _type, string _name )
    {
        Type    = _type;
        ID      = 0;
        Name    = _name;
    }
}

/// <summary>
/// 预加载关卡附加组件UPdate处理器
/// </summary>
public class AsyncLoadLevelAdditiveProcessor : MonoBehaviour
{


    /// <summary>
    /// FIFO queue, so entries are preloaded in push order, at most one per frame.
    /// </summary>
    private Queue<LevelAdditiveData> levelAdditiveQueue = new Queue<LevelAdditiveData>( );
    
    /// <summary>
    /// 单帧最长耗时
    /// 右边数值为高端机的经验数值， 低端机的单帧时长为这个数值的 2-3 倍
    /// </summary>
    private const int LEVELLOADREFERENCETIME_HIGHEND = 220000;
    /// <summary>
    /// DateTime ticks are 100 ns each, so 220000 ticks is 22 ms and 700000 ticks is 70 ms.
    /// </summary>
    private const int LEVELLOADREFERENCETIME_LOWEND = 700000;

    /// <summary>
    /// 当计算负载大于上面的数值的时候， 下一帧就不处理数据了，直接等计算下一帧
    /// </summary>
    
    bool allowLoad;

    float delTime;
    /// <summary>
    /// lastTicks starts at 0, so the first allowed LateUpdate sees a gap of the full DateTime.Now
    /// tick count and skips its frame whenever a limit applies.
    /// </summary>
    long lastTicks, nowTicks;


    public void PushLevelAdditive( LevelAdditiveData _data )
    {
        // Actor-model and breakable entries are keyed by ID and always queued. Other entries are
        // queued only when Name is non-empty.
        if ( string.IsNullOrEmpty(_data.Name ) == false
            || _data.Type == LevelAdditiveType.ActorModel
            || _data.Type == LevelAdditiveType.Breakable )
        {
            levelAdditiveQueue.Enqueue(_data);
        }
    }


    public void StartLoad( float _delayTime )
    {
        StartCoroutine( CO_DelayStartLoad( _delayTime ) );
    }

    private void LateUpdate( )
    {
        if (allowLoad == false)
        {
            return;
        }

        nowTicks = System.DateTime.Now.Ticks;
        delTime = nowTicks - lastTicks;

        // The baseline moves before the limit checks, so a skipped frame still resets it and the
        // next frame is measured on its own.
        lastTicks = nowTicks;

        //这帧的工作量已经不小了， 下面消化下一帧
        if (Application.targetFrameRate > 59)
        {
            // With a target of 60 or more, a 25 ms gap (250000 ticks) exceeds 220000 and nothing
            // is dequeued; targets from 31 to 59 have no limit.
            if (delTime > LEVELLOADREFERENCETIME_HIGHEND)
            {
                return;
            }
        }
        else if (Application.targetFrameRate < 31)
        {
            if (delTime > LEVELLOADREFERENCETIME_LOWEND)
            {
                return;
            }
        }



        // An empty queue just returns; allowLoad stays true and later pushes are still picked up.
        if (levelAdditiveQueue.Count > 0 )
        {
            LevelAdditiveData data = levelAdditiveQueue.Dequeue();

            switch( data.Type )
            {
                case LevelAdditiveType.ActorModel:
                    Singleton<LocalAssetMgr>.Instance.PreLoadActor( data.ID );
                    break;

                case LevelAdditiveType.BattleAnimator:
                    Singleton<LocalAssetMgr>.Instance.Load_BattleAnimatorController( data.Name );
                    break;

                case LevelAdditiveType.Effect:
                    Singleton<LocalAssetMgr>.Instance.PreLoadEffect( data.Name, 1 );
                    break;

                case LevelAdditiveType.Breakable:
                    // Breakable bundle names are built from the ID; for example, ID 7 becomes
                    // "Breakable_7".
                    Singleton<LocalAssetMgr>.Instance.PreLoadBreakable("Breakable_" + data.ID.ToString());
                    break;

                case LevelAdditiveType.Door :
                    Singleton<LocalAssetMgr>.Instance.Load_SceneDoor( data.Name );
                    break;
                    
                case LevelAdditiveType.Window :
                    Singleton<UIWindowController>.Instance.PreCreateWins( data.Name );
                    break;
                    
                    
                // Entries of any other type are still dequeued and dropped.
                default:
                    break;
            }
        }
    }



    IEnumerator CO_DelayStartLoad( float _time )
    {
        yield return new WaitForSeconds( _time );

        // allowLoad is never cleared again, so calling StartLoad more than once only starts more
        // delay coroutines.
        allowLoad = true;
    }
    
}
