/*
 * Hides the game-over text at start, on game start and on reset, and shows it on game over. It
 * toggles the Text component, not the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverTextView : MonoBehaviour {

	void Start () {
        Hide();
        EventController.Instance.Add(
            GameEventType.GameStart,
            (object ob) => Hide()
        );
        EventController.Instance.Add(
            GameEventType.GameReset, 
            (object ob) => Hide()
        );
        EventController.Instance.Add(
            GameEventType.GameOver, 
            (object ob) => Show()
        );
	}

	void Update () {
	}

    public void Hide() {
        GetComponent<Text>().enabled = false;
    }

    public void Show() {
        GetComponent<Text>().enabled = true;
    }

}
