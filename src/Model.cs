/*
 * Holds the game state, namely tiles, score, eraser and block queue, as a singleton and drives it
 * from events. Initialize builds the parts, advances the block queue and subscribes the handlers.
 * A drop event places the next block, scores the trail, updates the erasers and advances the
 * queue, then either saves or signals game over. Saving serializes the whole Model under key "c";
 * loading replaces the singleton and has each part rebroadcast its state.
 */
using UnityEngine;

[System.Serializable]
public class Model {
    public static readonly int CellSize = 4;

    public enum BlockType {
        None, UpToLeft, UpToDown, UpToRight
    }
    public enum TrailDirection {
        None, Up, Down, Left, Right
    }
    public enum SourceColor {
        Red, Blue, Yellow
    }

    private Tiles tiles;
    private Eraser eraser;
    private Score score;
    private BlockGenerator blockGenerator;

    private Model() {
    }

    private static Model instance = new Model();
    public static Model Instance => instance;

    public void Initialize() {
        tiles = new Tiles();
        score = new Score();
        eraser = new Eraser();
        blockGenerator = new BlockGenerator();
        blockGenerator.Initialize();
        // The three pops mean slots 2 to 4 come from PopNextBlock, which requires all three types
        // among the five; each pop also dispatches NewBlockPushed.
        blockGenerator.PopNextBlock();
        blockGenerator.PopNextBlock();
        blockGenerator.PopNextBlock();
        // The handlers register with no identifier, so they receive every dispatch of these types.
        EventController.Instance.Add(GameEventType.GameStart, OnGameStart);
        EventController.Instance.Add(GameEventType.BlockDropped, OnDropBlock);
        EventController.Instance.Add(GameEventType.GameSave, OnSave);
        EventController.Instance.Add(GameEventType.GameLoad, OnLoad);
        EventController.Instance.Add(GameEventType.GameOver, OnGameOver);
    }

    public void Restart() {
        SaveLoadSystem.Delete("c");
        // GameReset goes out before the new parts are built; those parts then dispatch their own
        // updates, and the closing GameSave writes the fresh state.
        EventController.Instance.Dispatch(GameEventType.GameReset, null);
        tiles = new Tiles();
        score = new Score();
        eraser = new Eraser();
        blockGenerator = new BlockGenerator();
        blockGenerator.Initialize();
        Instance.blockGenerator.PopNextBlock();
        Instance.blockGenerator.PopNextBlock();
        Instance.blockGenerator.PopNextBlock();
        EventController.Instance.Dispatch(GameEventType.GameSave, null);
    }

    public bool CanPlaceAt(int x, int y) {
        // A cell is placeable when it is empty, or when it is occupied but an eraser is left to
        // clear it.
        return !tiles.HasBlock(x, y) || eraser.Remain();
    }

    public bool CanReplaceAt(int x, int y) {
        return tiles.HasBlock(x, y) && eraser.Remain();
    }

    /// <summary>
    /// None and any unlisted value map to None.
    /// </summary>
    public static TrailDirection GetReverseDirection(TrailDirection direction) {
        switch (direction) {
            case TrailDirection.None:
                return TrailDirection.None;
            case TrailDirection.Up:
                return TrailDirection.Down;
            case TrailDirection.Down:
                return TrailDirection.Up;
            case TrailDirection.Left:
                return TrailDirection.Right;
            case TrailDirection.Right:
                return TrailDirection.Left;
            default:
                return TrailDirection.None;
        }
    }

    public static void OnGameStart(object ob) {
        // With no save under "c", OnLoad returns and the state built by Initialize stays.
        EventController.Instance.Dispatch(GameEventType.GameLoad, null);
    }

    public static void OnUseEraser(object ob) {
        if (!Instance.eraser.Remain()) {
            return;
        }
        Instance.eraser.Use();
        EventController.Instance.Dispatch(GameEventType.GameSave, null);
    }

    public static void OnDropBlock(object ob) {
        // The payload must be a boxed Vector2Int, or the unboxing cast throws.
        Vector2Int pos = (Vector2Int)ob;
        // An occupied cell costs one eraser and is cleared before the new block goes in.
        if(Instance.tiles.HasBlock(pos.x, pos.y) && Instance.eraser.Remain()) {
            Instance.eraser.Use();
            Instance.tiles.DeleteBlock(pos.x, pos.y);
        }
        int addedScore = Instance.tiles.AddNewBlock(Instance.blockGenerator.GetNextBlockType(), pos.x, pos.y);
        // A negative result ends the handler: no score, no eraser update, no queue advance and no
        // save.
        if (addedScore < 0) {
            return;
        }
        // The result is passed on as a trail length, and Score turns it into points with a power
        // curve.
        Instance.score.AddByTrailLength(addedScore);
        Instance.eraser.UpdateCount(Instance.score.Get());
        Instance.blockGenerator.PopNextBlock();
        // The game ends only when the board has no space and no eraser remains; otherwise the
        // state is saved after every placement.
        if (instance.tiles.IsNoSpace() && !instance.eraser.Remain()) {
            EventController.Instance.Dispatch(GameEventType.GameOver, null);
        } else {
            EventController.Instance.Dispatch(GameEventType.GameSave, null);
        }
    }

    public static void OnSave(object ob) {
        SaveLoadSystem.Save("c", instance);
    }

    public static void OnLoad(object ob) {
        if (!SaveLoadSystem.Exists("c")) {
            return;
        }
        // The handlers are static and read Instance, so after this assignment they act on the
        // loaded Model.
        instance = (Model)SaveLoadSystem.Load("c");
        // Each part rebroadcasts its state so listeners match the loaded values.
        instance.score.Refresh();
        instance.tiles.Refresh();
        instance.blockGenerator.Refresh();
        instance.eraser.Refresh();
    }

    public static void OnGameOver(object ob) {
        // With the save deleted, the next GameStart finds nothing to load.
        SaveLoadSystem.Delete("c");
    }
}
