/// <summary>
/// Declares the callback type that listeners register with the event controller, a delegate type
/// for iTween-style calls, and the game events passed between the model and the views.
/// </summary>
public delegate void EventCallback(object dataObject);
public delegate void ITweenFunc(UnityEngine.GameObject target, System.Collections.Hashtable args);

public enum GameEventType
{
    GameStart,
    GameOver,
    GameSave,
    GameLoad,
    GameReset,
    SourceColorChanged,
    ScoreUpdated,
    EraserUpdated,
    EraserUsed,
    BestScoreUpdated,
    NewBlockPushed,
    TrailCompleted,
    TrailDeleted,
    BlockAdded,
    BlockDeleted,
    ScoreViewUpdated,
    Refresh,
    BlockDropped,
    AnimationTrailCompletedStart,
    AnimationTrailCompletedEnd,
}
