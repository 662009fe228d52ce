/*
 * Shows the score and counts it up with a tween when a trail-completed animation ends.
 * ScoreUpdated only stores the target and stops any running count. The count then runs from the
 * shown score to the target, dispatching ScoreViewUpdated with each shown value and playing the
 * attached sound once. Reset and Refresh set the number directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreView : MonoBehaviour {

    int currentScore;
    int newScore;

	void Start () {
        EventController.Instance.Add(
            GameEventType.ScoreUpdated, 
            OnScoreUpdated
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
            OnTrailAnimationEnd
        );
    }

    void Update () {
	    
	}

    public void OnReset(object ob) {
        currentScore = 0;
        GetComponent<Text>().text = 0.ToString();
    }

    public void OnScoreUpdated(object ob) {
        // Stopping a running count leaves currentScore at its last shown value, which the next
        // count starts from.
        iTween.Stop(gameObject);
        newScore = (int)ob;
    }

    /**
     * Change Number.
     */
    private void OnITweenUpdate(float value) {
        // Floors the tweened value, so only whole numbers are shown and dispatched.
        currentScore = Mathf.FloorToInt(value);
        GetComponent<Text>().text = currentScore.ToString();
        EventController.Instance.Dispatch(
            GameEventType.ScoreViewUpdated,
            currentScore
        );
    }

    private void OnTrailAnimationEnd(object ob) {
        if (newScore == currentScore) {
            return;
        }
        // The duration is the square root of the gain divided by ten. For example, a gain of 100
        // takes 1 s.
        float diff = (newScore - currentScore);
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", currentScore,
                "to", newScore,
                "time", Mathf.Sqrt(diff) / 10,
                "onupdate", "OnITweenUpdate"
            )
        );
        AudioSource audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void OnRefresh(object ob) {
        // Stops any count in progress so it cannot overwrite the refreshed value.
        iTween.Stop(gameObject);
        currentScore = (int)ob;
        GetComponent<Text>().text = currentScore.ToString();
      }
}
