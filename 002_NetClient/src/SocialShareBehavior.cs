using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A share button: a click asks the platform SDK to share (EfunSDKFacebookShare with shareType).
/// </summary>
public class SocialShareBehavior : MonoBehaviour
{
    public int shareType = 1;
    private Button btnShare;

    private void Awake()
    {
        btnShare = GetComponent<Button>();
    }

    private void OnEnable()
    {
        if (btnShare != null)
        {
            btnShare.onClick.AddListener(BtnShare_OnClick);
        }
    }

    private void OnDisable()
    {
        if (btnShare != null)
        {
            btnShare.onClick.RemoveListener(BtnShare_OnClick);
        }
    }

    private void BtnShare_OnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.EfunSDKFacebookShare(shareType);
    }
}
