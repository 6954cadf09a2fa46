/*
 * Shows a star soul tooltip while the pointer is held on the object and closes it on release.
 * Every press first reports the object through SendUseInteractiveDataToPhp. The tooltip opens only
 * when instanceId is 0 or more, so the default of -1 shows none.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StarSoulToolTipTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    [SerializeField]
    private int m_InstanceId = -1;

    public int instanceId {
        get {
            return m_InstanceId;
        }
        set {
            m_InstanceId = value;
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        if(instanceId >= 0) {
            GameMessage.OpenStarSoulToolTip(instanceId);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        GameMessage.CloseStarSoulToolTip();
    }
}
