/*
 * While the static isOpen flag is set, shows the current quality level from the CatQualitySetting
 * singleton, the CPU core count and frequency range when known, and three buttons that set quality
 * to low, medium or high. One GUIStyle serves all the labels, with its font size, alignment and
 * colour changed between draws.
 */
using UnityEngine;

/// <summary>
/// 画质相关的调试工具
/// </summary>
public class DebugQuality : MonoBehaviour
{
    public static bool isOpen;

    static DebugQuality()
    {
    }

    private void OnGUI()
    {
        if (!isOpen)
        {
            return;
        }
        Show_Open();
    }
    private void Show_Open()
    {
        // A new style is built on each GUI pass, so the size and colour changes below do not carry
        // over to the next pass.
        GUIStyle style = new GUIStyle();

        style.fontSize = 24;

        int posX = Screen.width - 150;
        int posY = 10;
        int interval_x = 100;
        int interval_y = 40 * Screen.height / 640;

        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "Close"))
        {
            isOpen = false;
        }
        posY += interval_y;

        GUILayout.BeginHorizontal();
        GUILayout.Space(posX);
        GUILayout.BeginVertical();
        GUILayout.Space(posY);

        style.fontSize = 16;
        GUI.Label(new Rect(posX, posY, interval_x, interval_y), "当前质量:", style);
        style.fontSize = 24;
        posY += interval_y / 2;
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.yellow;
        GUI.Label(new Rect(posX, posY, interval_x, interval_y), Singleton<CatQualitySetting>.Instance.GetQualityLevel().ToString(), style);
        
        var cpuInfo = Singleton<CatQualitySetting>.Instance.CpuInfo;

        // A core count of zero is taken as having no CPU data, and the whole line is skipped.
        if (cpuInfo.coreNum != 0)
        {
            posY += interval_y * 2;
            style.fontSize = 16;

            // Both frequencies are divided by 1,000,000, so a maxHZ of 2400000 is shown as 2.4.
            float mag = 1000 * 1000;
            string text = string.Format("核数:{0} 最大频率:{1} 最小频率:{2}", cpuInfo.coreNum, cpuInfo.maxHZ / mag, cpuInfo.minHZ / mag);
 
            GUI.Label(new Rect(posX - 30, posY, interval_x, interval_y), text, style);
        }

        style.normal.textColor = Color.white;

        posY += interval_y * 2;
        // The buttons are placed two rows apart, leaving one row-height gap between neighbours.
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "低质量"))
        {
            Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Low);
        }
        GUILayout.Space(interval_y);

        posY += interval_y * 2;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "中等质量"))
        {
            Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Med);
        }
        GUILayout.Space(interval_y);

        posY += interval_y * 2;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "高质量"))
        {
            Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.High);
        }
        GUILayout.Space(interval_y);

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }
}
