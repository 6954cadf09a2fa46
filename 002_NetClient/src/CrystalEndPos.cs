/*
 * Singleton marker at the crystal's destination; OnGet plays its HeartBeat animation and a crystal
 * sound.
 */
using UnityEngine;

public class CrystalEndPos : SingletonMonoBehaviour<CrystalEndPos>
{
    Animation animation;

    protected override void Awake()
    {
        base.Awake();

        animation = GetComponent<Animation>();
    }

    public virtual void OnGet()
    {
        animation.Play("HeartBeat");

        Singleton<SFXPlay>.Instance.Play(gameObject, "E_UI_GetCrytal_1", 1.0f);
    }
}
