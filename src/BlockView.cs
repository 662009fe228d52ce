/*
 * Drives a block on the board: dragging the current block over tiles, dropping it, and drawing and
 * hiding the colored flow along its two trail halves. Update records the state of mouse button 0,
 * and FixedUpdate snaps the block back to its local origin one physics step after release. The
 * trigger callbacks highlight the tile under the block and dispatch BlockDropped on release. The
 * flow and hide methods pick the half touching Up or the other half, and the animation shrinks a
 * shader threshold through iTween callbacks.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BlockView : MonoBehaviour
{
  GameObject trailUp;
  GameObject trailAnother;
  GameObject trailFlowUp;
  GameObject trailFlowAnother;
  bool buttonUp;
  /// <summary>
  /// Set by FixedUpdate and consumed on the following step, which delays the snap-back by one
  /// physics step after release.
  /// </summary>
  bool nextReturn;

  private void Awake()
  {
    trailUp = transform.Find("TrailUp").gameObject;
    trailAnother = transform.Find("TrailAnother").gameObject;
    trailFlowUp = transform.Find("TrailFlowUp").gameObject;
    trailFlowAnother = transform.Find("TrailFlowAnother").gameObject;
  }

  void Update()
  {
    if (Input.GetMouseButtonDown(0))
    {
      buttonUp = false;
    }
    if (Input.GetMouseButtonUp(0))
    {
      buttonUp = true;
    }
  }

  void FixedUpdate()
  {
    if (nextReturn)
    {
      ReturnPosition();
      nextReturn = false;
    }

    // Trigger callbacks run after FixedUpdate within a physics step, so they still see buttonUp
    // before the block is moved back.
    if (buttonUp)
    {
      nextReturn = true;
    }
  }

  void OnTriggerStay2D(Collider2D coll)
  {
    if (name != "NewBlock")
    {
      return;
    }
    // Tile names have the form TileNxM with one digit each, as Tiles builds them, so Tile3x5 gives
    // x 3 and y 5, and other colliders are ignored.
    Regex reg = new Regex(@"Tile(?<x>\d)x(?<y>\d)");
    Match m = reg.Match(coll.name);
    if (!m.Success)
    {
      return;
    }
    int x = int.Parse(m.Groups["x"].Value);
    int y = int.Parse(m.Groups["y"].Value);

    Bounds boxBounds = GetComponent<BoxCollider2D>().bounds;

    // A tile counts as under the block only when the tile's center lies inside the block's box;
    // otherwise any highlight on it is removed.
    if (boxBounds.Contains(coll.bounds.center))
    {
      if (Model.Instance.CanPlaceAt(x, y))
      {
        coll.gameObject.GetComponent<TileView>().ChangeOverlapColor(Color.white);
        coll.gameObject.GetComponent<TileView>().Highlight();
      }

      if (Model.Instance.CanReplaceAt(x, y))
      {
        GameObject.Find("EraserCountText").GetComponent<EraserView>().UsingEraser(true);
      }
      else
      {
        GameObject.Find("EraserCountText").GetComponent<EraserView>().UsingEraser(false);
      }

      // Releasing over a tile reports its coordinates and clears buttonUp, so the drop is sent
      // once.
      if (buttonUp)
      {
        EventController.Instance.Dispatch(GameEventType.BlockDropped, new Vector2Int(x, y));
        coll.gameObject.GetComponent<TileView>().EndHightlight();
        buttonUp = false;
        GameObject.Find("EraserCountText").GetComponent<EraserView>().UsingEraser(false);
      }
    }
    else
    {
      coll.gameObject.GetComponent<TileView>().EndHightlight();
    }
  }

  void OnTriggerExit2D(Collider2D coll)
  {
    if (name != "NewBlock")
    {
      return;
    }
    Regex reg = new Regex(@"Tile(?<x>\d)x(?<y>\d)");
    Match m = reg.Match(coll.name);
    if (!m.Success)
    {
      return;
    }
    coll.gameObject.GetComponent<TileView>().EndHightlight();
    GameObject.Find("EraserCountText").GetComponent<EraserView>().UsingEraser(false);
  }

  void ReturnPosition()
  {
    transform.localPosition = Vector3.zero;
  }

  public void StartTrailFlowAnimation(DeletedTrailData deletedTrailData, float time)
  {
    bool clock;
    // Six from/to pairs use the clockwise mask: the four turns Up→Right, Right→Down, Down→Left and
    // Left→Up, plus the straight runs Down→Up and Left→Right. The reverse pairs use the
    // counterclockwise mask.
    if (deletedTrailData.from == Model.TrailDirection.Up && deletedTrailData.to == Model.TrailDirection.Right
      || deletedTrailData.from == Model.TrailDirection.Right && deletedTrailData.to == Model.TrailDirection.Down
      || deletedTrailData.from == Model.TrailDirection.Down && deletedTrailData.to == Model.TrailDirection.Left
      || deletedTrailData.from == Model.TrailDirection.Left && deletedTrailData.to == Model.TrailDirection.Up
      || deletedTrailData.from == Model.TrailDirection.Down && deletedTrailData.to == Model.TrailDirection.Up
      || deletedTrailData.from == Model.TrailDirection.Left && deletedTrailData.to == Model.TrailDirection.Right)
    {
      clock = true;
    }
    else
    {
      clock = false;
    }
    // A trail that touches Up uses the TrailFlowUp sprite and any other uses the TrailFlowAnother
    // sprite, and DeleteTrail applies the same rule.
    if (deletedTrailData.to == Model.TrailDirection.Up || deletedTrailData.from == Model.TrailDirection.Up)
    {
      trailFlowUp.GetComponent<SpriteRenderer>().material.SetFloat("_MaxThreshold", 1);
      trailFlowUp.GetComponent<SpriteRenderer>().material.SetFloat("_MinThreshold", 1);
      trailFlowUp.GetComponent<SpriteRenderer>().sprite = GetFlowSprite(trailFlowUp, deletedTrailData.color);
      // iTween calls OnITweenUpdateUp by name on each update, moving _MinThreshold from 1 to 0
      // over time.
      iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", time, "onupdate", "OnITweenUpdateUp"));
      trailFlowUp.GetComponent<SpriteRenderer>().material.SetTexture("_MaskTex", GetFlowMask(trailFlowUp, clock));
    }
    else
    {
      trailFlowAnother.GetComponent<SpriteRenderer>().material.SetFloat("_MaxThreshold", 1);
      trailFlowAnother.GetComponent<SpriteRenderer>().material.SetFloat("_MinThreshold", 1);
      trailFlowAnother.GetComponent<SpriteRenderer>().sprite = GetFlowSprite(trailFlowAnother, deletedTrailData.color);
      iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", time, "onupdate", "OnITweenUpdateAnother"));
      trailFlowAnother.GetComponent<SpriteRenderer>().material.SetTexture("_MaskTex", GetFlowMask(trailFlowAnother, clock));
    }
  }

  void OnITweenUpdateUp(float value)
  {
    trailFlowUp.GetComponent<SpriteRenderer>().material.SetFloat("_MinThreshold", value);
  }

  void OnITweenUpdateAnother(float value)
  {
    trailFlowAnother.GetComponent<SpriteRenderer>().material.SetFloat("_MinThreshold", value);
  }

  /// <summary>
  /// Hides both the line and its flow sprite for that half, while the other half stays visible.
  /// </summary>
  public void DeleteTrail(DeletedTrailData deletedTrailData)
  {
    if (deletedTrailData.to == Model.TrailDirection.Up || deletedTrailData.from == Model.TrailDirection.Up)
    {
      //叩かれたオブジェクトの線情報を削除する
      trailUp.GetComponent<SpriteRenderer>().enabled = false;
      trailFlowUp.GetComponent<SpriteRenderer>().enabled = false;
    }
    else
    {
      //叩かれたオブジェクトの線情報を削除する
      trailAnother.GetComponent<SpriteRenderer>().enabled = false;
      trailFlowAnother.GetComponent<SpriteRenderer>().enabled = false;
    }
  }

  /// <summary>
  /// Colors other than red, blue and yellow give null.
  /// </summary>
  Sprite GetFlowSprite(GameObject gameObject, Model.SourceColor color)
  {
    switch (color)
    {
      case Model.SourceColor.Red:
        return gameObject.GetComponent<TrailFlow>().flowRedSprite;
      case Model.SourceColor.Blue:
        return gameObject.GetComponent<TrailFlow>().flowBlueSprite;
      case Model.SourceColor.Yellow:
        return gameObject.GetComponent<TrailFlow>().flowYellowSprite;
    }
    return null;
  }

  Texture GetFlowMask(GameObject gameObject, bool clock)
  {
    if (clock)
    {
      return gameObject.GetComponent<TrailFlow>().clockMask;
    }
    else
    {
      return gameObject.GetComponent<TrailFlow>().counterClockMask;
    }
  }
}
