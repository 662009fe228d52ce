/*
 * Plays the flow animation for freshly completed trails, up to two at once. OnTrailCompleted puts
 * each payload in the first empty slot. Update waits until slot one is filled and no animation is
 * running, then starts StartTrailCompletedAnimation. That coroutine dispatches the start event,
 * animates each filled slot in parallel, waits for both end flags, dispatches the end event and
 * empties both slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationController : MonoBehaviour
{
  DeletedTrailData[] trailData1;
  DeletedTrailData[] trailData2;
  bool trailData1AnimationEnd = true;
  bool trailData2AnimationEnd = true;

  // Use this for initialization
  void Start()
  {
    EventController.Instance.Add(GameEventType.TrailCompleted, OnTrailCompleted);
  }

  // Update is called once per frame
  void Update()
  {
    if (trailData1 != null && trailData1AnimationEnd && trailData2AnimationEnd)
    {
      // The coroutine clears trailData1AnimationEnd before its first yield, so the next Update
      // does not start it a second time.
      StartCoroutine(StartTrailCompletedAnimation());
    }
  }

  public void OnTrailCompleted(object ob)
  {
    if (trailData1 == null)
    {
      trailData1 = (DeletedTrailData[])ob;
    }
    else
    {
      trailData2 = (DeletedTrailData[])ob;
    }
  }

  IEnumerator StartTrailCompletedAnimation()
  {
    if (trailData1 != null)
    {
      EventController.Instance.Dispatch(GameEventType.AnimationTrailCompletedStart, null);
      trailData1AnimationEnd = false;
      StartCoroutine(AnimationTrailCompleted(trailData1, true));
      if (trailData2 != null)
      {
        trailData2AnimationEnd = false;
        StartCoroutine(AnimationTrailCompleted(trailData2, false));
      }
      while (!trailData1AnimationEnd || !trailData2AnimationEnd)
      {
        yield return new WaitForEndOfFrame();
      }
      EventController.Instance.Dispatch(GameEventType.AnimationTrailCompletedEnd, null);
      trailData1 = null;
      trailData2 = null;
    }
  }

  IEnumerator AnimationTrailCompleted(DeletedTrailData[] trailData, bool isTrail1)
  {
    float allTime = 1f;
    // The sources at both ends get half a step each, so with 5 entries time is 0.25, giving 0.125
    // + 3 × 0.25 + 0.125 = 1 second.
    float time = allTime / (trailData.Length - 1);
    yield return StartCoroutine(GameObject.Find(trailData[0].name).GetComponent<ColorSourceView>().StartDeletedTrailFlowAnimation(trailData[0], true, time / 2));
    for (int i = 1; i < trailData.Length - 1; i++)
    {
      yield return StartCoroutine(GameObject.Find(trailData[i].name).GetComponent<TileView>().StartDeletedTrailFlowAnimation(trailData[i], time));
    }
    yield return StartCoroutine(GameObject.Find(trailData[trailData.Length - 1].name).GetComponent<ColorSourceView>().StartDeletedTrailFlowAnimation(trailData[trailData.Length - 1], false, time / 2));
    if (isTrail1)
    {
      trailData1AnimationEnd = true;
    }
    else
    {
      trailData2AnimationEnd = true;
    }
  }
}
