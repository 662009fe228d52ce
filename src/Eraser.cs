/*
 * Counts erasers earned from the score, along with progress toward the next one. UpdateCount
 * grants one eraser each time the score passes a threshold, and the gap between thresholds grows
 * by two each time. Use spends one eraser, and every change is dispatched as an EraserData holding
 * the count and the progress rate.
 */
using UnityEngine;

public class EraserData {
    public int Count;
    public float Rate;
}

[System.Serializable]
public class Eraser {
    private int firstEraserScore = 6;
    private int increaseScore = 2;
    private int nextScore = 6;
    private int eraserCount;
    private int oldNextScore;
    private float rate;


    public Eraser() {
        Refresh();
    }

    /// <summary>
    /// Thresholds start at 6; crossing it sets firstEraserScore to 8 and nextScore to 14, and
    /// crossing 14 sets them to 10 and 24. A single large score can cross several thresholds in one
    /// call.
    /// </summary>
    public void UpdateCount(int score) {
        while (score >= nextScore) {
            eraserCount++;
            firstEraserScore += increaseScore;
            oldNextScore = nextScore;
            nextScore += firstEraserScore;
        }
        // The rate is the fraction of the way from the last threshold to the next; for example, a
        // score of 10 gives (10 - 6) / (14 - 6) = 0.5.
        float deno = nextScore - oldNextScore;
        float nume = score - oldNextScore;
        rate = nume / deno;

        EraserData data = new EraserData();
        data.Count = eraserCount;
        data.Rate = rate;

        EventController.Instance.Dispatch(GameEventType.EraserUpdated, data);
    }

    public void Use() {
        // There is no bound check here; the Model callers test Remain first.
        eraserCount--;
        EraserData data = new EraserData();
        data.Count = eraserCount;
        data.Rate = rate;

        EventController.Instance.Dispatch(GameEventType.EraserUsed, data);
    }

    public bool Remain() {
        if (eraserCount == 0) {
            return false;
        }
        return true;
    }

    public void Reset() {
        eraserCount = 0;
        firstEraserScore = 6;
        nextScore = 6;
        oldNextScore = 0;
        rate= 0f;

        Refresh();
    }

    public void Refresh() {
        EraserData data = new EraserData();
        data.Count = eraserCount;
        data.Rate = rate;

        EventController.Instance.Dispatch(GameEventType.Refresh, "Eraser", data);
    }
}
