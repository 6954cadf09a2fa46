/*
 * Keeps a list of bubble objects so they can be shown or hidden together; adding or removing an
 * object only changes the list, not its active state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleContainer : MonoBehaviour {
    private List<GameObject> bubbleGameObjectList = new List<GameObject>();

    public void AddBubble(GameObject _gameObject) {
        bubbleGameObjectList.Add(_gameObject);
    }

    public void RemoveBubble(GameObject _gameObject) {
        // Removing an object that is not in the list does nothing.
        bubbleGameObjectList.Remove(_gameObject);
    }

    public void ShowBubble() {
        // StartCoroutine runs the coroutine at once up to its first yield, so all bubbles are
        // active before this returns.
        StartCoroutine(Co_ShowBubble());
    }

    public void HideBubble() {
        for (int i = 0; i < bubbleGameObjectList.Count; i++) {
            bubbleGameObjectList[i].SetActive(false);
        }
    }

    IEnumerator Co_ShowBubble() {
        for (int i = 0; i < bubbleGameObjectList.Count; i++) {
            bubbleGameObjectList[i].SetActive(true);
        }
        yield return null;
    }
}
