/*
 * Shows the eraser count as text and its fractional progress as a fill bar. Model updates are held
 * in newEraserData and animated only when a trail-completed animation ends. The tween runs over
 * Count + Rate, so the integer part drives the text and the fraction drives the bar. EraserUsed
 * and Refresh set the display directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class EraserView : MonoBehaviour {

    GameObject eraserUseText;
    private Vector3 originalPosition;
    GameObject eraserProgressBar;
    /// <summary>
    /// Last eraser state shown; the next animation starts from its Count + Rate.
    /// </summary>
    EraserData currentEraserData;
    EraserData newEraserData;

    void Start () {
        eraserUseText = GameObject.Find ("EraserUseText");
        eraserProgressBar = GameObject.Find ("Fill");
        originalPosition = transform.position;
        EventController.Instance.Add(
            GameEventType.EraserUpdated,
            OnEraserUpdated
        );
        EventController.Instance.Add(
            GameEventType.EraserUsed,
            OnEraserUsed
        );
        EventController.Instance.Add(
            GameEventType.GameReset,
            OnReset
        );
        EventController.Instance.Add(
            GameEventType.Refresh,
            "Eraser",
            OnRefresh
        );
        EventController.Instance.Add(
            GameEventType.AnimationTrailCompletedEnd,
            OnAnimationEnd
        );
        // Starts with the use text cleared.
        UsingEraser(false);
    }
	
	void Update () {
	}

	public void UsingEraser(bool b) {
		if (b) {
			// Shows -1 while the eraser is in use and nothing otherwise.
			eraserUseText.GetComponent<Text>().text = (-1).ToString();
		} else {
			eraserUseText.GetComponent<Text>().text = string.Empty;
		}
	}

    public void OnReset(object ob) {
        GetComponent<Text>().text = 0.ToString();
    }

    public void OnEraserUpdated(object ob) {
        newEraserData = (EraserData)ob;
    }

    /**
     * Change Number.
     */
    private void OnITweenUpdate(float value) {
        // For example, a value of 3.4 shows 3 and fills the bar to 0.4.
        GetComponent<Text>().text = Mathf.FloorToInt(value).ToString();
        eraserProgressBar.GetComponent<Image>().fillAmount = value % 1;
    }

    private void OnAnimationEnd(object ob) {
        // Skips the tween when the pending data equals the current data, as when no update arrived
        // since the last animation.
        if (newEraserData == currentEraserData) {
            return;
        }
        float before = currentEraserData.Count + currentEraserData.Rate;
        float after = newEraserData.Count + newEraserData.Rate;
        float diff = after - before;
        // The duration is the square root of the gain. For example, going from 2.5 to 6.5 takes 2
        // s.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", before,
                "to", after,
                "time", Mathf.Sqrt(diff),
                "onupdate", "OnITweenUpdate"
            )
        );
        currentEraserData = newEraserData;
    }

    public void OnEraserUsed(object ob) {
        currentEraserData = (EraserData)ob;
        GetComponent<Text>().text = currentEraserData.Count.ToString();
    }

    public void ReturnToOriginalPosition()
    {
        transform.position = originalPosition;
    }

    public void OnRefresh(object ob) {
        currentEraserData = (EraserData)ob;
        GetComponent<Text>().text = currentEraserData.Count.ToString();
        eraserProgressBar.GetComponent<Image>().fillAmount = currentEraserData.Rate;
    }
}
