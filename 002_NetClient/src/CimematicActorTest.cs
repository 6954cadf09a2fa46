/*
 * Test driver for the actor: each frame it calls Move with the inspector speed, or Idle. It calls
 * Emote only when the chosen emotion differs from the actor's current one.
 */
using UnityEngine;

public class CimematicActorTest : MonoBehaviour {

    public CinematicActor actor;
    public bool Move;
    public float speed;
    public Emotion emotion;

    void Start()
    {
    }

    void Update()
    {
        if(Move)
        {
            actor.Move(speed);
        }
        else
        {
            actor.Idle();
        }

        if(actor.CurrentEmotion != emotion)
        {
            actor.Emote(emotion,1,1,1);
        }
    }
}
