/*
 * Disables the restart button while a trail-completed animation plays and re-enables it when that
 * animation ends. On game over, it pulses the image alpha between 1 and 0.5 each second until a
 * game start or reset stops the tween.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestartButton : MonoBehaviour {

	void Start () {
        EventController.Instance.Add(GameEventType.GameOver, OnGameOver);
        EventController.Instance.Add(
            GameEventType.AnimationTrailCompletedStart,
            OnAnimationStart);
        EventController.Instance.Add(
            GameEventType.AnimationTrailCompletedEnd,
            OnAnimationEnd);
        EventController.Instance.Add(
            GameEventType.GameStart,
            (object ob) => iTween.Stop(gameObject)
        );
        EventController.Instance.Add(
            GameEventType.GameReset,
            (object ob) => iTween.Stop(gameObject)
        );
    }

    void Update () {
	}

    private void OnAnimationStart(object ob) {
        GetComponent<Button>().enabled = false;
    }

    private void OnAnimationEnd(object ob) {
        GetComponent<Button>().enabled = true;
    }

    /// <summary>
    /// Restarts through the model and restores alpha 1, which the game-over pulse may have lowered.
    /// </summary>
    public void Restart() {
        Model.Instance.Restart();
        UnityUtil.SetImageA(GetComponent<Image>(), 1f);
    }

    public void OnGameOver(object ob) {
        Debug.Log("gameover");
        // pingPong loops 1 to 0.5 to 1 with no end, and OnAnimationUpdate applies each value as
        // the image alpha.
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", 1f,
                "to", 0.5f,
                "time", 1f,
                "looptype", iTween.LoopType.pingPong,
                "onupdate", "OnAnimationUpdate"
            )
        );
    }

    private void OnAnimationUpdate(float value) {
        UnityUtil.SetImageA(GetComponent<Image>(), value);
    }

}
