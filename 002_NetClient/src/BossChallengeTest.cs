/*
 * Debug component that sends boss-challenge requests from the keyboard: each frame, keys Q, W, E,
 * R, T, Y, U and B each send one BossChallengeModel request, using the inspector fields as
 * arguments and no callback.
 */
using UnityEngine;

public class BossChallengeTest : MonoBehaviour {

    public int roomId;

    public int bossId;

    public int bossLevelPhase;

    public int slot;

    /// <summary>
    /// Starts at 1 and is used only by the create-room request on E.
    /// </summary>
    public int bossLevel = 1;

    public bool ready;

    /// <summary>
    /// Looked up again on every key press.
    /// </summary>
    private BossChallengeModel model{
        get{
            return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
        }
    }

	private void Update () {
		if(Input.GetKeyDown(KeyCode.Q)){
            model.RequestQueryBossChallengeInfo(null);
        }
        if(Input.GetKeyDown(KeyCode.W)){
            model.RequestQueryBossChallengeRooms(bossId, bossLevelPhase, null);
        }
        if(Input.GetKeyDown(KeyCode.E)){
            model.RequestCreateRoom(bossId, bossLevel, bossLevelPhase, null);
        }
        if(Input.GetKeyDown(KeyCode.R)){
            model.RequestJoinRoom(roomId, null);
        }
        if(Input.GetKeyDown(KeyCode.T)){
            model.RequestKickMate(slot, null);
        }
        if(Input.GetKeyDown(KeyCode.Y)){
            model.RequestLeaveRoom(null);
        }
        if(Input.GetKeyDown(KeyCode.U)){
            // Sends the current value and then flips it, so presses alternate; starting from
            // false, the first press sends false and the next sends true.
            model.RequestSetReady(ready, null);
            ready = !ready;
        }
        if(Input.GetKeyDown(KeyCode.B)){
            model.RequestFight(null);
        }
	}
}
