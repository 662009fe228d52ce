/*
 * Drives the sprites of one color source. A color change that arrives by event is held in
 * nextColor and applied only when a trail-completed animation ends. At that point the base and
 * overlap sprites switch, and the overlap pulses larger while fading out, then snaps back. A
 * Refresh applies a color at once, with no animation. StartDeletedTrailFlowAnimation runs
 * separately as a coroutine that sweeps a shader threshold on the flow overlap over a given time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ColorSourceView : MonoBehaviour {

    /// <summary>
    /// Base sprites, one per source color, which ChangeColor assigns to the main renderer.
    /// </summary>
    public Sprite redSprite;
    public Sprite blueSprite;
    public Sprite yellowSprite;
    /// <summary>
    /// Sprites for the Overlap child, which the change animation scales and fades.
    /// </summary>
    public Sprite redSourceSprite;
    public Sprite blueSourceSprite;
    public Sprite yellowSourceSprite;
    /// <summary>
    /// Sprites for the FlowOverlap child, chosen by GetFlowSprite from a deleted trail's color.
    /// </summary>
    public Sprite redFlowSprite;
    public Sprite blueFlowSprite;
    public Sprite yellowFlowSprite;
    /// <summary>
    /// Mask textures given to the flow material as _MaskTex. The start mask goes with the 0.5-to-0
    /// sweep and the end mask with the 1-to-0.5 sweep.
    /// </summary>
    public Texture flowStartMaskTexture;
    public Texture flowEndMaskTexture;

    private SpriteRenderer overlapSpriteRenderer;
    private SpriteRenderer flowOverlapSpriteRenderer;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Pending color from SourceColorChanged. Null means no change is waiting for the next trail
    /// animation end.
    /// </summary>
    private Model.SourceColor? nextColor;

    void Start () {
        // Requires children named Overlap and FlowOverlap, each with a SpriteRenderer. If one is
        // missing, Find returns null and the GetComponent call throws.
        overlapSpriteRenderer = transform.Find("Overlap").GetComponent<SpriteRenderer>();
        flowOverlapSpriteRenderer = transform.Find("FlowOverlap").GetComponent<SpriteRenderer>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // SourceColorChanged and Refresh are registered with this object's name, unlike the
        // trail-end event.
        EventController.Instance.Add(GameEventType.SourceColorChanged, name, OnSourceColorChanged);
        EventController.Instance.Add(GameEventType.AnimationTrailCompletedEnd, OnAnimationTrailCompletedEnd);
        EventController.Instance.Add(GameEventType.Refresh, name, OnRefresh);
    }

    public void OnSourceColorChanged(object ob)
    {
        nextColor = (Model.SourceColor)ob;
    }

    public void OnAnimationTrailCompletedEnd(object ob)
    {
        // Clears the flow sprite before applying the pending color. nextColor is reset afterwards,
        // so a later trail end with no new color change leaves the sprites as they are.
        flowOverlapSpriteRenderer.sprite = null;
        StartChangeColorAnimation();
        nextColor = null;
    }

    private void StartChangeColorAnimation()
    {
        if (!nextColor.HasValue) {
            return;
        }

        ChangeColor(nextColor.Value);

        // The overlap grows to 1.2x while fading to alpha 0 over 0.7 s. A second tween, delayed
        // 0.7 s, restores scale 1 and alpha 1 in 0.1 s, so the pulse lasts 0.8 s in all.
        iTween.ScaleTo(overlapSpriteRenderer.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.7f);
        iTween.ScaleTo(
            overlapSpriteRenderer.gameObject,
            iTween.Hash("delay", 0.7f, "time", 0.1f, "x", 1f, "y", 1f)
        );

        iTween.FadeTo(overlapSpriteRenderer.gameObject, 0f, 0.7f);
        iTween.FadeTo(
            overlapSpriteRenderer.gameObject,
            iTween.Hash("delay", 0.7f, "time", 0.1f, "alpha", 1f)
        );
    }

    /// <summary>
    /// With start true, both thresholds are set to 0.5 and _MinThreshold sweeps down to 0 with the
    /// start mask. With start false, both are set to 1 and it sweeps down to 0.5 with the end mask.
    /// The coroutine then waits the same time, so a caller yielding on it resumes when the sweep
    /// should be done.
    /// </summary>
    public IEnumerator StartDeletedTrailFlowAnimation(DeletedTrailData deletedTrailData, bool start, float time) {
        if (start) {
            flowOverlapSpriteRenderer.GetComponent<SpriteRenderer>().material.SetFloat("_MaxThreshold", 0.5f);
            flowOverlapSpriteRenderer.GetComponent<SpriteRenderer>().material.SetFloat("_MinThreshold", 0.5f);
            flowOverlapSpriteRenderer.GetComponent<SpriteRenderer>().sprite = GetFlowSprite(deletedTrailData.color);
            iTween.ValueTo(
                gameObject,
                iTween.Hash(
                    "from", 0.5f,
                    "to", 0f,
                    "time", time,
                    "onupdate", "OnITweenUpdate"
                )
            );
            flowOverlapSpriteRenderer.GetComponent<SpriteRenderer>().material.SetTexture("_MaskTex", flowStartMaskTexture);
        } else {
            flowOverlapSpriteRenderer.GetComponent<SpriteRenderer>().material.SetFloat("_MaxThreshold", 1f);
            flowOverlapSpriteRenderer.GetComponent<SpriteRenderer>().material.SetFloat("_MinThreshold", 1f);
            flowOverlapSpriteRenderer.GetComponent<SpriteRenderer>().sprite = GetFlowSprite(deletedTrailData.color);
            iTween.ValueTo(
                gameObject,
                iTween.Hash(
                    "from", 1f,
                    "to", 0.5f,
                    "time", time,
                    "onupdate", "OnITweenUpdate"
                )
            );
            flowOverlapSpriteRenderer.GetComponent<SpriteRenderer>().material.SetTexture("_MaskTex", flowEndMaskTexture);

        }
        yield return new WaitForSeconds(time);
    }

    /// <summary>
    /// Called by name through iTween's onupdate with the interpolated value.
    /// </summary>
    private void OnITweenUpdate(float value)
    {
        flowOverlapSpriteRenderer.GetComponent<SpriteRenderer>().material.SetFloat("_MinThreshold", value);
    }

    /// <summary>
    /// Returns null for any color other than Blue, Red or Yellow, which leaves the flow overlap
    /// blank.
    /// </summary>
    private Sprite GetFlowSprite(Model.SourceColor color) {
        switch (color)
        {
        case Model.SourceColor.Blue:
            return blueFlowSprite;
        case Model.SourceColor.Red:
            return redFlowSprite;
        case Model.SourceColor.Yellow:
            return yellowFlowSprite;
        default:
            return null;
        }
    }

    /// <summary>
    /// A color outside the three listed leaves both sprites unchanged.
    /// </summary>
    public void ChangeColor(Model.SourceColor sourceColor)
    {
        switch (sourceColor) {
        case Model.SourceColor.Blue:
            spriteRenderer.sprite = blueSprite;
            overlapSpriteRenderer.sprite = blueSourceSprite;
            break;
        case Model.SourceColor.Red:
            spriteRenderer.sprite = redSprite;
            overlapSpriteRenderer.sprite = redSourceSprite;
            break;
        case Model.SourceColor.Yellow:
            spriteRenderer.sprite = yellowSprite;
            overlapSpriteRenderer.sprite = yellowSourceSprite;
            break;
        }
    }

    /// <summary>
    /// A Refresh carries a SourceColor and sets it immediately, with no pulse and without touching
    /// nextColor.
    /// </summary>
    public void OnRefresh(object ob) {
        ChangeColor((Model.SourceColor)ob);
    }

}
