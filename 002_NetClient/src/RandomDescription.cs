/*
 * Puts one randomly chosen localized string from languageKeys on the attached Text. This happens
 * on every enable or only when ShowNext is called, depending on m_ActiveType.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RandomDescription : MonoBehaviour
{
    public enum ActiveType
    {
        OnEnable,
        Manual
    }

    private Text m_TxtContent;

    [SerializeField]
    public string[] languageKeys;

    [SerializeField]
    private ActiveType m_ActiveType = ActiveType.Manual;

    /// <summary>
    /// -1 means nothing is shown yet, so the first pick never counts as a repeat.
    /// </summary>
    private int currentIndex = -1;

    private Text txtContent => m_TxtContent ?? (m_TxtContent = GetComponent<Text>());

    public ActiveType activeType => m_ActiveType;

    private void OnEnable()
    {
        if (activeType == ActiveType.OnEnable)
        {
            ShowNext();
        }
    }

    public void ShowNext()
    {
        if (languageKeys != null && languageKeys.Length > 0)
        {
            int nextIndex = GetRandomIndex();
            // Redraws up to three times while the pick equals the text already shown. With keys A
            // and B and A showing, all four draws land on A with odds of 1/16. With one key, the
            // text always repeats.
            for (int retry = 3; nextIndex == currentIndex && retry > 0; nextIndex = GetRandomIndex(), retry--)
            {
            }
            currentIndex = nextIndex;
            txtContent.text = GameMessage.GetLang(languageKeys[currentIndex]);
        }
        else
        {
            // A null or empty key list clears the text.
            txtContent.text = string.Empty;
        }
    }

    private int GetRandomIndex()
    {
        int result = 0;
        if (languageKeys != null && languageKeys.Length > 0)
        {
            result = Random.Range(0, languageKeys.Length);
        }
        return result;
    }
}
