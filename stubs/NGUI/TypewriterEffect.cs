// Stand-in for the typewriter effect this game puts on its dialogue Text (an NGUI-style component;
// not in the project): Startalk types a line into the Text on the same object. It does not type
// letter by letter at charsPerSecond: on the engine's next frame the whole line is there, unless
// isActive was switched off first.
using UnityEngine;
using UnityEngine.UI;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public bool isActive;

    string line;

    public void Startalk(string content)
    {
        line = content ?? string.Empty;
        isActive = true;
        Text text = GetComponent<Text>();
        if (text != null) text.text = string.Empty;
    }

    void Update()
    {
        if (!isActive) return;
        Text text = GetComponent<Text>();
        if (text != null) text.text = line;
        isActive = false;
    }
}
