/*
 * Shows either a player's icon and level or an empty-slot marker for one head in a room entry. The
 * two Display methods toggle the same two objects in opposite ways, and each object is skipped
 * when it is not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossChallengeRoomBreifPlayerHead : MonoBehaviour
{
    //--------------------- 组件定义区 -------------------------
    [SerializeField]
    private GameObject m_EmptySign;
    [SerializeField]
    private PlayerHead m_PlayerHead;

    //-------------------- 属性定义区 -------------------------
    public GameObject emptySign { get { return m_EmptySign; } }
    public PlayerHead playerHead { get { return m_PlayerHead; } }
    //-------------------- 公开方法区 -------------------------
    public void DisplayPlayerInfo(int _iconId, int _level)
    {
        if (playerHead != null)
        {
            playerHead.gameObject.SetActive(true);
            playerHead.Display(_iconId, _level);
        }
        if (emptySign != null)
        {
            emptySign.SetActive(false);
        }
    }

    public void DisplayEmpty()
    {
        if (playerHead != null)
        {
            playerHead.gameObject.SetActive(false);
        }
        if (emptySign != null)
        {
            emptySign.SetActive(true);
        }
    }
}
