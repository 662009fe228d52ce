/*
 * Tracks the current score and the best score. The best score is loaded from key "b" at
 * construction and saved whenever the current score reaches or passes it. Each change is
 * dispatched for display, and Refresh resends both values to the listeners named ScoreText and
 * BestScoreText.
 */
using UnityEngine;

using Mathf = UnityEngine.Mathf;

[System.Serializable]
public class Score {
    private int score;
    private int bestScore;

    public Score() {
        EventController.Instance.Dispatch(GameEventType.ScoreUpdated, score);
        if (SaveLoadSystem.Exists("b")) {
            bestScore = (int)SaveLoadSystem.Load("b");
        }
        EventController.Instance.Dispatch(GameEventType.BestScoreUpdated, bestScore);
        Refresh();
    }

    public void Add(int score) {
        this.score += score;

        EventController.Instance.Dispatch(GameEventType.ScoreUpdated, this.score);
        // Because the test is >=, a tie also re-dispatches and rewrites the saved best.
        if (this.score >= bestScore) {
            bestScore = this.score;
            EventController.Instance.Dispatch(GameEventType.BestScoreUpdated, this.score);
            SaveLoadSystem.Save("b", bestScore);
        }
    }

    public void AddByTrailLength(int length) {
        // Longer trails pay more than linearly; for example, length 5 gives floor(5^1.4) =
        // floor(9.52) = 9.
        int addScore = Mathf.FloorToInt (Mathf.Pow (length, 1.4f));
        Add (addScore);
    }

    public int Get() {
        return score;
    }

    public void Reset() {
        // Only the current score is cleared, and nothing is dispatched.
        score = 0;
    }

    public void Refresh() {
        EventController.Instance.Dispatch(GameEventType.Refresh, "ScoreText", score);
        EventController.Instance.Dispatch(GameEventType.Refresh, "BestScoreText", bestScore);
    }
}
