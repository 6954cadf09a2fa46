/*
 * Plain holder that ties a story mode entry to a hero's scene object, story actor info and actor
 * ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewStrotyInfoData
{
    public RefStoryMode refInfo;
    public GameObject heroActor;
    public RefStoryActorInfo storyActorInfo;
    public int actorID;

    public NewStrotyInfoData()
    {
        refInfo = null;
        heroActor = null;
        storyActorInfo = null;
        actorID = 0;
    }
}
