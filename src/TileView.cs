/*
 * Displays one board tile and the block on it. Block additions, block deletions and trail
 * deletions arrive as events registered under the tile's name. Trail deletions are queued in two
 * slots and applied to the block's BlockView only when a trail-completed animation ends. A block
 * deletion requested while a trail is queued waits until then as well. Refresh rebuilds the block
 * from TileData, and the overlap child's material is recolored and highlighted through shader
 * properties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileView : MonoBehaviour {

    GameObject overlap;
    /// <summary>
    /// Current block instance under this tile; null when none has been created.
    /// </summary>
    GameObject blockObject;

    /// <summary>
    /// Up to two trail deletions waiting for the trail-end animation. A third arriving before it
    /// ends overwrites the second slot.
    /// </summary>
    private DeletedTrailData waitDeletedTrailData1;
    private DeletedTrailData waitDeletedTrailData2;
    /// <summary>
    /// Set when a block deletion arrives while a trail deletion is queued.
    /// </summary>
    private bool waitDelete;

    void Start () {
        overlap = transform.Find("Overlap").gameObject;
        EventController.Instance.Add(
            GameEventType.BlockAdded,
            name, 
            OnBlockAdded
        );
        EventController.Instance.Add(
            GameEventType.BlockDeleted, 
            name, 
            OnBlockDeleted
        );
        EventController.Instance.Add(
            GameEventType.TrailDeleted,
            name,
            OnTrailDeleted
        );
        EventController.Instance.Add(
          GameEventType.GameReset, 
          OnReset
        );
        EventController.Instance.Add(
            GameEventType.Refresh,
            name,
            OnRefresh
        );
        EventController.Instance.Add(
            GameEventType.AnimationTrailCompletedEnd,
            OnAnimationTrailCompletedEnd
        );
    }

    void Update () {
    }

    public void OnReset(object ob) {
        Destroy(blockObject);
    }

    public void OnBlockDeleted(object ob) {
        // Deferring keeps the block alive so the queued trail deletions can still be applied to
        // it.
        if (waitDeletedTrailData1 != null) {
            waitDelete = true;
        } else {
            DeleteBlock();
        }
    }

    public void OnAnimationTrailCompletedEnd(object ob) {
        if (waitDeletedTrailData1 != null) {
            // Applies the queued deletions in arrival order, then the deferred block deletion.
            blockObject.GetComponent<BlockView>().DeleteTrail(waitDeletedTrailData1);
            waitDeletedTrailData1 = null;
        }
        if (waitDeletedTrailData2 != null) {
            blockObject.GetComponent<BlockView>().DeleteTrail(waitDeletedTrailData2);
            waitDeletedTrailData2 = null;
        }
        if (waitDelete) {
            DeleteBlock();
            waitDelete = false;
        }
    }

    public void OnBlockAdded(object ob) {
        Model.BlockType blockType = (Model.BlockType)ob;
        BlockInstantiate(blockType);
        // Requires an AudioSource on the tile; its clip plays once per added block.
        AudioSource audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.PlayOneShot(audioSource.clip);
    }

    private void BlockInstantiate(Model.BlockType blockType)
    {
        // Prefabs come from the RootView object, found by name. BlockType.None and any other
        // unlisted type create nothing and leave blockObject as it was.
        GameObject rootGameObj = GameObject.Find("RootView");
        RootView rootView = rootGameObj.GetComponent<RootView>();
        switch (blockType) {
        case Model.BlockType.UpToDown:
            blockObject = rootView.blockUpToDown.InstantiateChild(gameObject);
            break;
        case Model.BlockType.UpToLeft:
            blockObject = rootView.blockUpToLeft.InstantiateChild(gameObject);
            break;
        case Model.BlockType.UpToRight:
            blockObject = rootView.blockUpToRight.InstantiateChild(gameObject);
            break;
        }
    }

    public void OnTrailDeleted(object ob) {
        if (waitDeletedTrailData1 == null) {
            waitDeletedTrailData1 = (DeletedTrailData)ob;
        } else {
            waitDeletedTrailData2 = (DeletedTrailData) ob;
        }
    }

    /// <summary>
    /// Starts the block's flow animation and waits the given time, so a caller yielding on it
    /// resumes after the flow should end.
    /// </summary>
    public IEnumerator StartDeletedTrailFlowAnimation(DeletedTrailData deletedTrailData, float time) {
        blockObject.GetComponent<BlockView>().StartTrailFlowAnimation(deletedTrailData, time);
        yield return new WaitForSeconds(time);
        
    }

    public void DeleteBlock() {
        if (blockObject != null) {
            Destroy(blockObject);
        }
    }

    public void ChangeOverlapColor(Color color) {
        overlap.GetComponent<SpriteRenderer>().material.SetColor("_BaseColor", color);
    }

    public void Highlight() {
        // Sets the overlap shader alpha to 0.5; EndHightlight returns it to 0.
        overlap.GetComponent<SpriteRenderer>().material.SetFloat("_OverlapAlpha", 0.5f);
    }

    public void EndHightlight() {
        overlap.GetComponent<SpriteRenderer>().material.SetFloat("_OverlapAlpha", 0f);
    }

    public void OnRefresh(object ob) {
        TileData tileData = (TileData)ob;
        // Clears the old block before rebuilding from TileData.
        DeleteBlock();
        if (tileData.BlockType != Model.BlockType.None) {
            BlockInstantiate(tileData.BlockType);
            // A trail marked invalid stays as a child, but its sprite is disabled.
            if (!tileData.UpTrailValid) {
                blockObject.transform.Find("TrailUp").GetComponent<SpriteRenderer>().enabled = false;
            }
            if (!tileData.AnotherTrailValid) {
                blockObject.transform.Find("TrailAnother").GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }
}
