/*
 * Singleton that reacts to a gold pickup by playing its HeartBeat animation and a collect sound.
 */
using UnityEngine;

public class GoldEndPos : SingletonMonoBehaviour<GoldEndPos>
{    
    private Animation anim;
    
    protected override void Awake ()
    {
        base.Awake ();
        
        // Cached once here, so OnGet needs an Animation component on this object.
        anim = GetComponent<Animation>();
    }
    
    public virtual void OnGet()
    {
        anim.Play("HeartBeat");
        
        SFXPlay.Instance.Play(gameObject, "E_UI_Gold_Collect");
    }
}
