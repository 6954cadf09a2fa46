/*
 * Singleton input listener that holds the joystick direction and a timer that repeats a plain
 * attack while PressCommonAttack keeps being called. The repeat interval is read from config in
 * Start, with 0.35 seconds as the default.
 */
using UnityEngine;

public class KeyBordInputListener : SingletonMonoBehaviour<KeyBordInputListener>
{
    [HideInInspector]
    public bool isTouched;     // 是否触摸屏

    private Player __captainPlayer
    {
        get
        {
            // Fetched on each access, so it follows any change of main hero.
            return Singleton<PlayerMgr>.Instance.GetMainHero();
        }
    }

    private float speedFactor = 1;    // 速度因子
    private bool hasGetAxis = false;
    private Vector3 joystickDir = Vector3.zero;
    float attackInterval;
    public Vector3 JoystickDir
    {
        get
        {
            return joystickDir;
        }
    }
    
    private BattleTeamControl battleTeamControl;
    void Start()
    {
       
        attackInterval = RefGeneral.GetFloatValue("LongPressComboAttackTime", 0.35f);
    }

    private void PressCommonAttack()
    {
        // tempTimer starts at 0, so the first call attacks at once and later calls attack every
        // attackInterval seconds.
        tempTimer -= Time.deltaTime;
        if (tempTimer < 0)
        {
            //接着每隔interval读秒进行没有任何连击的普攻
            tempTimer = attackInterval;
            Singleton<BattleWinMgr>.Instance.DoCommonAttack();
        }
    }

    float tempTimer;

    

}
