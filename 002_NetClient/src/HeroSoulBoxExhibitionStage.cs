using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The 3D stage of HeroSoulBoxWin: loads the model of heroId at Go_HeroPosition, plays its show
/// animation and turns it when the player drags.
/// </summary>
public class HeroSoulBoxExhibitionStage : MonoBehaviour
{
    public int heroId;

    private Transform heroPosition;
    private Actor showActor;
    private int showActorId;

    void Awake()
    {
        heroPosition = transform.Find("Go_HeroPosition");
    }

    /// <summary>
    /// Replaces the shown model with heroId's; _onLoaded runs once it stands on the stage.
    /// </summary>
    public void LoadHero(Action _onLoaded)
    {
        StopAllCoroutines();
        StartCoroutine(Co_LoadHero(_onLoaded));
    }

    private IEnumerator Co_LoadHero(Action _onLoaded)
    {
        ReleaseHero();
        RefActor refActor = RefActor.GetRefData(heroId);
        showActorId = heroId;
        showActor = Singleton<UIActorManager>.Instance.Request(showActorId);
        yield return null;

        if (showActor != null)
        {
            showActor.Exhibition(true, refActor, ActorMatType.InGame);
            showActor.transform.SetParent(heroPosition);
            showActor.transform.localPosition = Vector3.zero;
            showActor.transform.localRotation = Quaternion.identity;
            showActor.transform.localScale = Vector3.one * (refActor.HeroInfoWinActorScale * 0.025f);
            showActor.gameObject.SetActive(true);
            if (_onLoaded != null)
            {
                _onLoaded();
            }
        }
    }

    /// <summary>
    /// Plays the show animation again.
    /// </summary>
    public void HeroPerform()
    {
        if (showActor != null && showActor.Animator != null)
        {
            showActor.Animator.Play("Show");
        }
    }

    /// <summary>
    /// Dragging right turns the hero the other way around Y, one degree per pixel.
    /// </summary>
    public void RotateY(PointerEventData _eventData)
    {
        heroPosition.eulerAngles += new Vector3(0, -_eventData.delta.x, 0);
    }

    public void Dispose()
    {
        StopAllCoroutines();
        ReleaseHero();
    }

    private void ReleaseHero()
    {
        if (showActor != null)
        {
            Singleton<UIActorManager>.Instance.Release(showActorId, showActor);
            showActor = null;
        }
    }
}
