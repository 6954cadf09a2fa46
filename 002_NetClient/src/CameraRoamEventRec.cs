/*
 * Sends the DungeonCameraRoamEnd message whenever OnRoamAnimEnd is invoked.
 */
using UnityEngine;

public class CameraRoamEventRec : MonoBehaviour {

  public void OnRoamAnimEnd()
  {
    MsgSender.SendMsg(SendType.DungeonCameraRoamEnd);
  }
}
