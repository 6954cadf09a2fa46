using UnityEngine;

public class TestForSkillEffect : MonoBehaviour
{
    public Transform tracking;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (tracking != null)
        {
            // Copies only the tracked position, not its rotation, every frame.
            transform.position = tracking.transform.position;
        }
    }
}
