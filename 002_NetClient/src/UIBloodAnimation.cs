/*
 * Plays the floating number animation that matches a label type. When an animation reports its
 * end, it tells the parent HeadUpNum and resets the local position.
 */
using UnityEngine;

public class UIBloodAnimation : MonoBehaviour
{
    private Animation animation;
    private HeadUpNum headUpBlood;

    private void Awake()
    {
        animation = GetComponent<Animation>();
        headUpBlood = transform.GetComponentInParent<HeadUpNum>();
    }

    public void PlayAnimation(LabelType _type)
    {
        // Friend crit, hurt and amplify use Attacker; enemy crit and Glod use CritAnim; any other
        // type uses NormalAnim.
        if (_type == LabelType.FriendCrit || _type == LabelType.FriendHurt || _type == LabelType.FriendAmplify)
        {
            animation.Play("Attacker");
        }
        else if (_type == LabelType.EnemyCrit || _type == LabelType.Glod)
        {
            animation.Play("CritAnim");
        }
        else
        {
            animation.Play("NormalAnim");
        }
    }

    public void OnAnimationFinish()
    {
        headUpBlood.OnFinish();
        transform.localPosition = Vector3.zero;
    }
}
