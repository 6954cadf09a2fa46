/*
 * Plays a pooled level-up animation with an optional UI particle effect, and returns itself to
 * LevelUpEffectPool once duration seconds have passed. Trigger restarts the animation and replaces
 * any running effect. LateUpdate counts time and, past duration, recycles and stops the effect:
 * the same steps Stop performs at once.
 */
using UnityEngine;

public class LevelUpEffect : MonoBehaviour 
{
    [SerializeField]
    private Animator m_LevelUpAnimator;
    [SerializeField]
    private float m_Duration;
    public Animator levelUpAnimator
    {
        get { return m_LevelUpAnimator; }
    }
    public float duration
    {
        get { return m_Duration; }
    }
    private float timer = 0;
    private bool showing = false;
    private EffectCtrl effect;

    public void Trigger()
    {
        timer = 0;
        // showing is set even without an animator, so the object is still recycled after duration.
        showing = true;
        if(levelUpAnimator != null)
        {
            gameObject.SetActive(true);
            levelUpAnimator.Play("LevelUp", 0, 0f);

            // The effect is attached to the first child, so without children only the animation
            // plays.
            if (transform.childCount > 0) 
            {
                if (effect != null) 
                {
                    Singleton<SFXPlay>.Instance.StopSfx (effect);
                    effect = null;
                }
                effect = Singleton<SFXPlay>.Instance.PlayUIEffect(transform.GetChild (0).gameObject,"UI_Go_Levelup", 1f, true, WindowType.Modal, 0);
            }
        }
    }

    public void Stop()
    {
        timer = 0;
        showing = false;
        LevelUpEffectPool.Recycle(this);

        if (effect != null) 
        {
            Singleton<SFXPlay>.Instance.StopSfx (effect);
            effect = null;
        }
    }

    void OnEnable()
    {
        // Clears an effect still held from a previous use of this pooled instance.
        if (effect != null) 
        {
            Singleton<SFXPlay>.Instance.StopSfx (effect);
            effect = null;
        }
    }

    void OnDisable()
    {
        timer = 0;
        showing = false;
    }

    void LateUpdate()
    {
        if (showing)
        {
            timer += Time.deltaTime;
            // The comparison is strict: with duration 1 and 0.3-second frames, the timer reaches
            // 1.2 on the fourth frame before recycling.
            if(timer > duration)
            {
                timer = 0;
                showing = false;
                LevelUpEffectPool.Recycle(this);
                if (effect != null) 
                {
                    Singleton<SFXPlay>.Instance.StopSfx (effect);
                    effect = null;
                }
            }
        }
    }
}
