/*
 * Plays a touch effect wherever the primary mouse button or touch goes down, except in the dungeon
 * scene. It maps the pointer through the overlay UI camera onto the depth of the net message
 * canvas.
 */
using UnityEngine;

/// <summary>
/// 点击屏幕特效
/// </summary>
public class TouchEffectProcessor : SingletonMonoBehaviour<TouchEffectProcessor>
{
    void Update()
    {
        //在副本界面,如果需要转动盒子,会误触发该特效
        if (Singleton<StageMgr>.Instance.GameScene == GameStage.Dungeon)
            return;

        if (Input.GetMouseButtonDown(0))
            ProcessTouchEffect();
    }

    void ProcessTouchEffect()
    {
        var UIRoot = SingletonMonoBehaviour<UIRootOverLay>.Instance;

        Vector3 mousePos = UIRoot.mCamera.ScreenToWorldPoint(Input.mousePosition);
        // Keeps x and y from the camera mapping but takes z from the canvas, so the effect sits on
        // that canvas plane.
        mousePos = new Vector3(mousePos.x, mousePos.y, UIRoot.netMessageCanvas.transform.position.z);
        Singleton<SFXPlay>.Instance.PlayOverLayEffect( mousePos, "E_UI_ScreenTouch_1" );
    }
}
