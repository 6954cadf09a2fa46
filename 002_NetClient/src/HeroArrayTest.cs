/*
 * Opens the HeroArrayWin window with a new HeroArrayBiz each time F is pressed.
 */
using UnityEngine;

public class HeroArrayTest : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("HeroArrayWin", new HeroArrayBiz());
        }
    }
}
