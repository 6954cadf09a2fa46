/*
 * Singleton arrival marker that caches its Animation in Awake and plays the HeartBeat clip on each
 * OnGet.
 */
using UnityEngine;

public class FlySmallPartEndPos : SingletonMonoBehaviour<FlySmallPartEndPos> {


    Animation animation;


	protected override void Awake () {
        base.Awake();

        animation = GetComponent<Animation>();
	}

    public virtual void OnGet() {
        animation.Play("HeartBeat");
    }
}
