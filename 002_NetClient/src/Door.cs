/*
 * Drives one door: it keeps a footprint rectangle on the XZ plane, built from its collider, plus
 * the four corners of that rectangle rotated by the door's yaw, and it switches the door between
 * open and closed. Awake must run before SetRect, because Awake looks up the child collider that
 * SetRect measures. OpenDoor and CloseDoor stop this object's effects, fire an Animator trigger,
 * play a transition effect and record LocalState. The Complete variants reach the same state
 * without the transition effect. Air doors skip animation and LocalState and only toggle the
 * collider, and IsLoopPlayEffect lets the keyframe methods start a lingering effect once per
 * transition.
 */
using UnityEngine;

public class Door : MonoBehaviour 
{
    [System.NonSerialized]
    public int doorId;

    //记录两边门的状态
    public DoorState State;

    //存储门的动画状态机
    public Animator animator;     //get from the door itself when aware the door

    /// <summary>
    /// When true, opening a normal door disables its collider and closing re-enables it; when
    /// false, a normal door's collider is left as it is.
    /// </summary>
    bool DeleteColliderAfterOpen;
    //是否为空气门
    bool IsAirDoor;

    //打开时音效、特效名称
    public string OpenDoorEffectName;
    //关闭时音效、特效名称
    public string CloseDoorEffectName;
    //打开后残留音效、特效名称
    public string OpenedDoorEffectName;
    //关闭后残留音效、特效名称
    public string ClosedDoorEffectName;
    //空气门音效、特效名称
    public string AirDoorEffectName;

    /// <summary>
    /// Cleared by each transition effect and set by the keyframe methods, so the lingering opened
    /// or closed effect starts only once per transition.
    /// </summary>
    [System.NonSerialized]
    public bool IsLoopPlayEffect;

    /// <summary>
    /// Guards against repeat transitions: a normal door only acts when the requested state differs
    /// from this value.
    /// </summary>
    [System.NonSerialized]
    public DoorLocalState LocalState = DoorLocalState.None;

    /// <summary>
    /// Scale passed to SFXPlay for the open and lingering effects; changed through SatScale.
    /// </summary>
    [System.NonSerialized]
    public Vector3 Scale = new Vector3(1.0f,1.0f,1.0f);

    private BoxCollider doorCollider;
    private Rect doorRect;
    /// <summary>
    /// Rectangle corners rotated about the door's position by its yaw, filled in by SetRect.
    /// </summary>
    private Vector2 LeftTop;
    private Vector2 RightTop;
    private Vector2 LeftDown;
    private Vector2 RightDown;

    void Awake()
    {
        //自动获取门的动画状态机
        animator = GetComponent<Animator>();
        // Expects a child named DoorCollider; its box both blocks movement and sizes the footprint
        // rectangle.
        doorCollider = transform.Find("DoorCollider").GetComponent<BoxCollider>();
        if(doorCollider)
        {
            doorCollider.gameObject.layer = Layer.WallLayer;
        }
    }

    public Rect GetRect() { return doorRect; }

    /// <summary>
    /// Builds an axis-aligned rectangle centred on _tr in world X/Z, where Rect's y holds world Z.
    /// Its size is _tr's scale times the collider's local scale times the box size, e.g. 2, 1 and
    /// 1.5 on X give width 3. It then stores the corners rotated into the door's orientation.
    /// </summary>
    public void SetRect(Transform _tr)
    {
        float width = _tr.localScale.x * doorCollider.transform.localScale.x * doorCollider.size.x;
        float height = _tr.localScale.z * doorCollider.transform.localScale.z * doorCollider.size.z;
        float xStart = _tr.position.x - width * 0.5f;
        float yStart = _tr.position.z - height * 0.5f;

        doorRect = new Rect(xStart, yStart, width, height);

        LeftDown  = GetRotatePos(doorRect.xMin, doorRect.yMin);
        RightTop  = GetRotatePos(doorRect.xMax, doorRect.yMax);
        LeftTop   = GetRotatePos(doorRect.xMin, doorRect.yMax);
        RightDown = GetRotatePos(doorRect.xMax, doorRect.yMin);
    }

    public Vector2 GetLeftTop()  { return LeftTop;  }
    public Vector2 GetRightTop() { return RightTop; }
    public Vector2 GetLeftDown() { return LeftDown; }
    public Vector2 GetRightDown(){ return RightDown;}

    /// <summary>
    /// Rotates (_x, _z) about the door's position by minus its yaw. Example: at yaw 90, a point one
    /// unit along +X has cos 0 and sin -1, so x stays at the door's x and y becomes the door's z
    /// minus 1.
    /// </summary>
    public Vector2 GetRotatePos(float _x, float _z)
    {
        float x = (_x - transform.position.x) * Mathf.Cos(-transform.rotation.eulerAngles.y * Mathf.Deg2Rad) - (_z - transform.position.z) 
                * Mathf.Sin(-transform.rotation.eulerAngles.y * Mathf.Deg2Rad) + transform.position.x;
        float y = (_x - transform.position.x) * Mathf.Sin(-transform.rotation.eulerAngles.y * Mathf.Deg2Rad) + (_z - transform.position.z) 
                * Mathf.Cos(-transform.rotation.eulerAngles.y * Mathf.Deg2Rad) + transform.position.z;
        return new Vector2(x, y);
    }

    //外部函数，开门
    //需要动门的动画，防止集体动画影响表现
    public virtual void OpenDoor()
    {
        // Stops whatever this object is playing before switching, including a looping lingering
        // effect.
        SFXPlay.Instance.Stop( gameObject );
        if(IsAirDoor)
        {
            // Air doors only stop blocking, with no animation, effect or LocalState change.
            if(doorCollider != null)
            {
                doorCollider.enabled = false;
            }
        }
        else
        {
            if(LocalState != DoorLocalState.Open)
            {
                //外部触发
                if(animator)
                {
                    animator.SetTrigger("Open");
                }
                
                if(OpenDoorEffectName != string.Empty)
                {
                    SFXPlay.Instance.Play( gameObject, OpenDoorEffectName, Vector3.zero, Scale, true);
                    // Clearing this lets SetPlayOpenedEffectKeyFrames start the lingering effect
                    // afterwards.
                    IsLoopPlayEffect = false;
                }

                LocalState = DoorLocalState.Open;

                if(DeleteColliderAfterOpen && doorCollider != null)
                {
                    doorCollider.enabled = false;
                }
            }
        }
    }

    //外部函数，关门
    //需要动门的动画，防止集体动画影响表现
    public virtual void CloseDoor()
    {
        SFXPlay.Instance.Stop( gameObject );
        if(IsAirDoor)
        {
            if(doorCollider != null)
            {
                doorCollider.enabled = true;
            }

            // A closed air door blocks again and plays its own effect when one is named.
            if(AirDoorEffectName.Length > 0)
            {
                SFXPlay.Instance.Play( gameObject, AirDoorEffectName, Vector3.zero, 1.0f, true );
            }
        }
        else
        {
            if(LocalState != DoorLocalState.Close)
            {
                if(animator)
                {
                    //外部触发
                    animator.SetTrigger("Close");
                }
                
                if(CloseDoorEffectName != string.Empty)
                {
                    SFXPlay.Instance.Play( gameObject, CloseDoorEffectName, Vector3.zero, 1.0f, true );
                    IsLoopPlayEffect = false;
                }

                LocalState = DoorLocalState.Close;

                if(DeleteColliderAfterOpen && doorCollider != null)
                {
                    doorCollider.enabled = true;
                }
            }
        }
    }


    //外部函数，开门
    public virtual void OpenDoorComplete()
    {
        // Unlike OpenDoor, this neither stops running effects nor plays a transition effect, and
        // it fires Opened rather than Open.
        if(IsAirDoor)
        {
            if(doorCollider != null)
            {
                doorCollider.enabled = false;
            }
        }
        else
        {
            if(LocalState != DoorLocalState.Open)
            {
                //外部触发
                if(animator)
                {
                    animator.SetTrigger("Opened");
                }
                LocalState = DoorLocalState.Open;

                if(DeleteColliderAfterOpen && doorCollider != null)
                {
                    doorCollider.enabled = false;
                }
            }
        }
    }

    //外部函数，关门
    public virtual void CloseDoorComplete()
    {
        if(IsAirDoor)
        {
            if(doorCollider != null)
            {
                doorCollider.enabled = true;
            }

            if(AirDoorEffectName.Length > 0)
            {
                // Uses PlayDoorEffect here, where CloseDoor uses Play.
                SFXPlay.Instance.PlayDoorEffect( gameObject, AirDoorEffectName );
            }
        }
        else
        {
            if(LocalState != DoorLocalState.Close)
            {
                //外部触发
                if(animator)
                {
                    animator.SetTrigger("Closed");
                }
                LocalState = DoorLocalState.Close;

                if(DeleteColliderAfterOpen && doorCollider != null)
                {
                    doorCollider.enabled = true;
                }
            }
        }
    }

    public virtual void SetIsDeleteCollider( bool _DeleteColliderAfterOpen )
    {
        DeleteColliderAfterOpen = _DeleteColliderAfterOpen;
    }

    public virtual void SetIsAirDoor( bool _IsAirDoor )
    {
        IsAirDoor = _IsAirDoor;
    }

    //播放循环音效、特效
    public virtual void SetPlayClosedEffectKeyFrames()
    {
        // Starts the lingering closed effect only if a name is set and no lingering effect has
        // started since the last transition.
        if( !IsLoopPlayEffect && ClosedDoorEffectName != string.Empty)
        {
            SFXPlay.Instance.Play( gameObject, ClosedDoorEffectName, Vector3.zero, Scale, true);
            IsLoopPlayEffect = true;
        }
    }

    //播放循环音效、特效
    public virtual void SetPlayOpenedEffectKeyFrames()
    {
        if( !IsLoopPlayEffect && OpenedDoorEffectName != string.Empty)
        {
            SFXPlay.Instance.Play( gameObject, OpenedDoorEffectName, Vector3.zero, Scale, true );
            IsLoopPlayEffect = true;
        }
    }

    /// <summary>
    /// Only effects started after this call use the new scale.
    /// </summary>
    public void SatScale(Vector3 _scale)
    {
        Scale = _scale;
    }
}
