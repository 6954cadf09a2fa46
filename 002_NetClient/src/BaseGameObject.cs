/*
 * Base MonoBehaviour for scene objects. Awake always runs AddComponects but runs OnInit only when
 * the CatGame singleton is valid; Start, Update and FixedUpdate forward to virtual hooks. Size
 * comes from a capsule collider or CharacterController scaled by the transform. InitRendererMat
 * snapshots the renderer's materials and builds an outline set that Outline, ReplaceMaterial and
 * ResetReplaceMaterial rely on, and the tint written to the shader vector _echoRGBA is kept in
 * nowR, nowG and nowB so swaps and blinks can restore it.
 */
using System;
using UnityEngine;
using System.Collections;

public abstract class BaseGameObject : MonoBehaviour
{
    [NonSerialized]
    public int InstId;

    private Material originalMaterial;
    private Material replaceMaterial;
    private Material[] originalMaterialsList;

    private Material _outLineMat;
    public Material OutlineMat
    {
        get
        {
            return _outLineMat;
        }
        set
        {
            _outLineMat = value;
        }
    }

    private Material[] outLineMats;

    protected CharacterController myController;    //CharacterController controller

    private bool _isDestoryed;
    public bool IsDestoryed
    {
        get
        {
            return _isDestoryed;
        }
        set
        {
            _isDestoryed = value;
        }
    }

    public CharacterController Controller
    {
        get
        {
            return myController;
        }
    }

    private CapsuleCollider _bodyCollider;
    public CapsuleCollider BodyCollider
    {
        get
        {
            return _bodyCollider;
        }
        set
        {
            _bodyCollider = value;
        }
    }

    /// <summary>
    /// Returns a default Bounds with zero centre and size; nothing about the object is used.
    /// </summary>
    public Bounds GetBounds() {
        return new Bounds();
    }

    /// <summary>
    /// The body collider wins over the controller, and the result is scaled by local y only, so
    /// parent scale is left out; height 2 with localScale.y 1.5 gives 3, and neither component
    /// gives 0.
    /// </summary>
    public virtual float GetHeight() {
        float height = 0;
        if (BodyCollider != null)
        {
            height = BodyCollider.height;
        }
        else if (myController != null)
        {
            height = myController.height;
        }
        return height * transform.localScale.y;
    }

    public virtual float GetRadius() {
        float radius = 0;
        if (BodyCollider != null)
            radius = BodyCollider.radius;
        else if (myController != null)
            radius = myController.radius;
        return radius * transform.localScale.x;
    }

    public virtual Vector3 Direction
    {
        get
        {
            return transform.forward;
        }

        // A zero vector has no direction, so the rotation goes back to identity instead.
        set
        {
            if(value!=Vector3.zero)
                transform.forward = value;
            else
            {
                transform.rotation = Quaternion.Euler(Vector3.zero);
            }
        }
    }

    public virtual Vector3 Position
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    protected BaseGameObject()
    {
    }

    protected virtual void AddComponects()
    {

    }

    protected virtual void OnInit()
    {
        IsDestoryed = false;
        BodyCollider = GetComponent<CapsuleCollider>();
        myController = GetComponent<CharacterController>();
    }

    /// <summary>
    /// Without a valid CatGame, OnInit is skipped and both colliders stay null, so GetHeight and
    /// GetRadius return 0.
    /// </summary>
    protected void Awake() {
        AddComponects();
        if (SingletonMonoBehaviour<CatGame>.IsValid())
        {
            OnInit();
        }
    }

    protected virtual void OnStart()
    {

    }

    protected void Start() {
        OnStart();
    }

    protected virtual void OnEnable()
    {

    }

    protected virtual void OnUpdate() { }

    protected void Update()
    {
        OnUpdate();
    }

    protected virtual void OnFixedUpdate()
    {

    }

    protected void FixedUpdate()
    {
        OnFixedUpdate();
    }

    protected virtual void LateUpdate()
    {
    }

    public string ModelName
    {
        get
        {
            return modelName;
        }
        set
        {
            modelName = value;
        }
    }

    private string modelName;

    /// <summary>
    /// The flag makes repeat calls do nothing; SFXPlay is told to stop for this object before it is
    /// destroyed.
    /// </summary>
    public virtual void DestroyObject() {
        if (!IsDestoryed) {
            if (gameObject != null) {
                Singleton<SFXPlay>.Instance.Stop(gameObject);
                UnityEngineExtends.Destroy(gameObject);
            }
            IsDestoryed = true;
        }
    }

    /// <summary>
    /// Started by name so the string overload of StopCoroutine can end a running blink; a new call
    /// restarts it.
    /// </summary>
    public void Blink(float _duration)
    {
        StopCoroutine("Blink_CO");
        StartCoroutine("Blink_CO", _duration);
    }

    public void StopBlink()
    {
        StopCoroutine("Blink_CO");
        ResetOutLineMaterials();
    }

    /// <summary>
    /// Current tint per channel; 1 means untinted, which Blink_CO and Outline test against.
    /// </summary>
    private float nowR = 1, nowG = 1, nowB = 1;

    /// <summary>
    /// Non-outline materials blink one after another, each for the whole duration, so three take 3
    /// × _duration. Untinted channels ramp from 1 to 4 (t 0.25 of 0.5 gives d 0.5 and r 2.5),
    /// tinted ones hold their tint, and each material ends with the stored tint.
    /// </summary>
    protected IEnumerator Blink_CO(float _duration)
    {
        if(renderer!=null)
        {
            Material[] mts = renderer.materials;
            for(int i = 0;i<mts.Length;++i)
            {
                Material m = mts[i];
                if (!m.name.Contains("Outline"))
                {
                    float t = 0;
                    while (t <= _duration)
                    {
                        float d = t / _duration;
                        var r = Mathf.Lerp(1, 4, d);
                        var _r = nowR != 1 ? nowR : r;
                        var _g = nowG != 1 ? nowG : r;
                        var _b = nowB != 1 ? nowB : r;
                        m.SetVector("_echoRGBA", new Vector4(_r, _g, _b, 1f));
                        t += Time.deltaTime;
                        yield return 0;
                    }
                    m.SetVector("_echoRGBA", new Vector4(nowR, nowG, nowB, 1));
                }
            }
        }
    }

    /// <summary>
    /// 重置物体的材质
    /// </summary>
    public void ResetOutLineMaterials()
    {
        if (renderer != null)
        {
            renderer.materials = originalMaterialsList;
        }
    }

    protected void InitRendererMat() {
        if (renderer == null)
        {
            return;
        }
        // sharedMaterials hands back a copy of the array, so this snapshot keeps its contents when
        // the renderer's array is replaced; slot 0 is kept apart for ResetReplaceMaterial.
        originalMaterialsList = renderer.sharedMaterials;
        originalMaterial = originalMaterialsList[0];

        if (OutlineMat == null)
        {
            return;
        }

        outLineMats = new Material[renderer.sharedMaterials.Length + 1];
        renderer.sharedMaterials.CopyTo(outLineMats,0);
        outLineMats[renderer.sharedMaterials.Length] = OutlineMat;

        // The outline goes to queue 2448 and the rest to 2449, so it draws first; these are shared
        // materials, so other renderers using them get the same queues.
        for(int i = 0; i < outLineMats.Length;++i)
        {
            if (i == outLineMats.Length - 1)
                outLineMats[i].renderQueue = 2448;
            else
                outLineMats[i].renderQueue = 2449;
        }
    }

    public void Outline(bool showOutline) {
        // Nothing changes while a replacement is active. Assigning materials gives new instances
        // without the earlier tint, so a non-default tint is written again.
        if (renderer == null || replaceMaterial != null)
        {
            return;
        }

        if (showOutline)
        {
            renderer.materials = outLineMats;
        }
        else
        {
            ResetOutLineMaterials();
        }

        if (nowR != 1 || nowG != 1 || nowB != 1)
            foreach (var m in renderer.materials)
                m.SetVector("_echoRGBA", new Vector4(nowR, nowG, nowB, 1));
    }

    public void ChangeColor(float _r, float _g, float _b)
    {
        if (renderer == null)
        {
            return;
        }

        // Written to every material, outline included, then stored for later swaps and blinks;
        // with no renderer the stored tint stays as it was.
        foreach (var m in renderer.materials)
            m.SetVector("_echoRGBA", new Vector4(_r, _g, _b, 1f));

        nowR = _r;
        nowG = _g;
        nowB = _b;
    }

    /// <summary>
    /// Takes the tint back to the default 1,1,1.
    /// </summary>
    public void RecoverColour()
    {
        ChangeColor(1f, 1f, 1f);
    }

    /// <summary>
    /// Slot 0 of the snapshot itself is overwritten, so ResetOutLineMaterials keeps the replacement
    /// until ResetReplaceMaterial puts originalMaterial back.
    /// </summary>
    public void ReplaceMaterial(Material _mat)
    {
        replaceMaterial = _mat;
        originalMaterialsList[0] = replaceMaterial;
        if (renderer != null)
        {
            renderer.materials = originalMaterialsList;
        }
    }

    public void ResetReplaceMaterial()
    {
        if (renderer == null)
        {
            return;
        }

        replaceMaterial = null;
        originalMaterialsList[0] = originalMaterial;
        renderer.materials = originalMaterialsList;
    }

    public bool InReplaceMaterial() {
        return replaceMaterial != null;
    }

    public void Shake()
    {
        StopCoroutine("StartShake");
        StartCoroutine("StartShake", 0.3f);//震动一共0.3秒
    }

    private IEnumerator StartShake(float _duration)
    {
        float t = 0;
        while (t <= _duration)
        {
            // Random.value lies in 0..1, so each frame x and z get offsets between 0 and 0.2; the
            // object ends at local position zero whatever it started at.
            transform.localPosition = new Vector3(UnityEngine.Random.value / 5, 0, UnityEngine.Random.value / 5);
            t += Time.deltaTime;
            yield return 0;
        }
        transform.localPosition = Vector3.zero;
    }

    public static float GetRadiusBetweenTowObj(BaseGameObject objA,BaseGameObject objB)
    {
        return objA.GetRadius() + objB.GetRadius();
    }


}
