/*
 * Shows the queue of three upcoming blocks: the current one under this object, and the next two
 * under the Next2BlockPlace and Next3BlockPlace markers. NewBlockPushed moves each block one slot
 * forward and creates the pushed type in the last slot, Refresh rebuilds all three from an array
 * of types, and GameReset destroys them. Only the current block gets a Draggable, which the
 * trail-animation start and end events switch off and back on.
 */
using UnityEngine;

public class BlockGeneratorView : MonoBehaviour
{
  GameObject next2BlockPlaceObject;
  GameObject next3BlockPlaceObject;
  GameObject nextBlockObject;
  GameObject next2BlockObject;
  GameObject next3BlockObject;

  // Use this for initialization
  void Start()
  {
    next2BlockPlaceObject = transform.Find("Next2BlockPlace").gameObject;
    next3BlockPlaceObject = transform.Find("Next3BlockPlace").gameObject;
    EventController.Instance.Add(GameEventType.NewBlockPushed, OnNewBlockPushed);
    EventController.Instance.Add(GameEventType.GameReset, OnReset);
    EventController.Instance.Add(GameEventType.Refresh, name, OnRefresh);
    EventController.Instance.Add(GameEventType.AnimationTrailCompletedStart, OnAnimationStart);
    EventController.Instance.Add(GameEventType.AnimationTrailCompletedEnd, OnAnimationEnd);
  }

  // Update is called once per frame
  void Update()
  {

  }

  void OnAnimationStart(object ob)
  {
    nextBlockObject.GetComponent<Draggable>().enabled = false;
  }

  void OnAnimationEnd(object ob)
  {
    nextBlockObject.GetComponent<Draggable>().enabled = true;
  }

  /// <summary>
  /// ブロック生成位置を置く場に向いたときに反転させる
  /// </summary>
  public void FlipSide()
  {
    // Mirrors both markers around this object's local origin, so calling it twice restores the
    // layout.
    next2BlockPlaceObject.transform.SetLocalPositionX(-next2BlockPlaceObject.transform.localPosition.x);
    next3BlockPlaceObject.transform.SetLocalPositionX(-next3BlockPlaceObject.transform.localPosition.x);
  }

  public void OnReset(object ob)
  {
    Destroy(nextBlockObject);
    Destroy(next2BlockObject);
    Destroy(next3BlockObject);
  }

  public void OnNewBlockPushed(object ob)
  {
    // The current block has just been placed, so its object is destroyed before the queue shifts
    // up.
    Destroy(nextBlockObject);

    //nextBlockObjectにnext2BlockObjectが代入される
    if (next2BlockObject != null)
    {
      nextBlockObject = next2BlockObject;
      nextBlockObject.transform.SetParent(this.transform, false);
    }

    //next2BlockObjectにnext3BlockObjectが代入される
    if (next3BlockObject != null)
    {
      next2BlockObject = next3BlockObject;
      next2BlockObject.transform.SetParent(next2BlockPlaceObject.transform, false);
    }

    //next3BlockObject に new blockを生成する
    Model.BlockType blockType = (Model.BlockType)ob;
    next3BlockObject = CreateBlockObject(blockType, next3BlockPlaceObject);

    // Returns before the drag setup when no block has reached slot one.
    if (nextBlockObject == null)
    {
      return;
    }
    //配置するブロックをタッチできるようにする
    nextBlockObject.name = "NewBlock";
    // Naming it NewBlock matters because BlockView's trigger handlers act only on that name, and
    // the Draggable lets the player move it.
    nextBlockObject.AddComponent<Draggable>();
    nextBlockObject.GetComponent<SpriteRenderer>().sortingLayerName = "NewBlock";

    // Children carry their own SpriteRenderer, so each one needs the sorting layer set as well.
    foreach (Transform child in nextBlockObject.transform)
    {
      child.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "NewBlock";
    }
  }

  GameObject CreateBlockObject(Model.BlockType blockType, GameObject parent)
  {
    // Prefabs come from the RootView component, and a block type not listed here gives null and no
    // object.
    GameObject rootGameObj = GameObject.Find("RootView");
    RootView rootView = rootGameObj.GetComponent<RootView>();

    switch (blockType)
    {
      case Model.BlockType.UpToDown:
        return UnityUtil.InstantiateChild(rootView.blockUpToDown, parent);
      case Model.BlockType.UpToLeft:
        return UnityUtil.InstantiateChild(rootView.blockUpToLeft, parent);
      case Model.BlockType.UpToRight:
        return UnityUtil.InstantiateChild(rootView.blockUpToRight, parent);
      default:
        return null;
    }
  }

  public void OnRefresh(object ob)
  {
    // Expects at least three types, used in order for the current, second and third slot.
    Model.BlockType[] blockTypes = (Model.BlockType[])ob;
    //前回表示していたブロックを削除
    Destroy(nextBlockObject);
    Destroy(next2BlockObject);
    Destroy(next3BlockObject);

    nextBlockObject = CreateBlockObject(blockTypes[0], gameObject);
    next2BlockObject = CreateBlockObject(blockTypes[1], next2BlockPlaceObject);
    next3BlockObject = CreateBlockObject(blockTypes[2], next3BlockPlaceObject);

    //配置するブロックをタッチできるようにする
    nextBlockObject.name = "NewBlock";
    nextBlockObject.AddComponent<Draggable>();
    nextBlockObject.GetComponent<SpriteRenderer>().sortingLayerName = "NewBlock";

    foreach (Transform child in nextBlockObject.transform)
    {
      child.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "NewBlock";
    }
  }
}
