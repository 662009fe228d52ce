/*
 * Models one board cell and the two trails a block lays across it. One trail joins the top edge to
 * the side named by the block type; the other joins the remaining two sides. Each trail has a
 * validity flag that is set on placement and cleared per trail by DeleteTrail. TrailExists maps a
 * side to its trail, and TrailWhereToGoFrom gives the side a trail leaves by when entered from a
 * given side. Placement, removal and Refresh are dispatched under the tile's name.
 */
using UnityEngine;

/// <summary>
/// Snapshot of a tile sent with Refresh.
/// </summary>
public class TileData {
    public Model.BlockType BlockType {get;set;}
    public bool UpTrailValid {get;set;}
    public bool AnotherTrailValid {get;set;}
}

[System.Serializable]
public class Tile {
    public Tile(string name) {
        Name = name;
    }
    public string Name {get; private set;}
    public Model.BlockType BlockType {get; private set;}
    /// <summary>
    /// Flag for the trail through the top edge.
    /// </summary>
    private bool upTrailValid;
    /// <summary>
    /// Flag for the trail joining the two sides the top trail leaves out.
    /// </summary>
    private bool anotherTrailValid;

    public void AddBlock(Model.BlockType blockType) {
        BlockType = blockType;
        upTrailValid = true;
        anotherTrailValid = true;
        // The tile's name is the dispatch identifier, so listeners registered under that name, and
        // wildcard ones, receive it.
        EventController.Instance.Dispatch(GameEventType.BlockAdded, Name, blockType);
    }
    public void DeleteBlock() {
        BlockType = Model.BlockType.None;
        upTrailValid = false;
        anotherTrailValid = false;
        EventController.Instance.Dispatch(GameEventType.BlockDeleted, Name, null);
    }

    public bool HasBlock() {
        return BlockType != Model.BlockType.None;
    }

    public bool TrailExists() {
        return upTrailValid || anotherTrailValid;
    }
    /// <summary>
    /// For example, on an UpToLeft block, Left maps to the up trail and Right to the other trail.
    /// </summary>
    public bool TrailExists(Model.TrailDirection trailDirection) {
        switch (trailDirection) {
            case Model.TrailDirection.None:
                return false;
            case Model.TrailDirection.Up:
                return UpTrailExists();
            case Model.TrailDirection.Down:
                // Down lies on the up trail only for an UpToDown block; otherwise it is on the
                // other trail.
                return BlockType == Model.BlockType.UpToDown ? UpTrailExists() : AnotherTrailExists();
            case Model.TrailDirection.Left:
                return BlockType == Model.BlockType.UpToLeft ? UpTrailExists() : AnotherTrailExists();
            case Model.TrailDirection.Right:
                return BlockType == Model.BlockType.UpToRight ? UpTrailExists() : AnotherTrailExists();
            default:
                return false;
        }
    }
    public bool UpTrailExists() {
        return upTrailValid;
    }
    public bool AnotherTrailExists() {
        return anotherTrailValid;
    }
    public void DeleteTrail(Model.TrailDirection trailDirection) {
        if (!TrailExists(trailDirection)) {
            return;
        }
        // A side belongs to the up trail if it is Up or its trail exits at Up; for example, on
        // UpToRight, Right exits at Up, so the up flag is cleared.
        if (trailDirection == Model.TrailDirection.Up || TrailWhereToGoFrom(trailDirection) == Model.TrailDirection.Up) {
            upTrailValid = false;
        } else {
            anotherTrailValid = false;
        }
    }

    public Model.TrailDirection TrailWhereToGoFrom(Model.TrailDirection trailDirection) {
        // A spent trail gives None, so a walk that follows trails stops at a used segment.
        if (!TrailExists(trailDirection)) {
            return Model.TrailDirection.None;
        }
        // Side pairs by block type: UpToDown joins Up-Down and Left-Right, UpToLeft joins Up-Left
        // and Down-Right, and UpToRight joins Up-Right and Down-Left.
        switch (BlockType) {
            case Model.BlockType.None:
                return Model.TrailDirection.None;
            case Model.BlockType.UpToDown:
                switch (trailDirection) {
                    case Model.TrailDirection.Up:
                        return Model.TrailDirection.Down;
                    case Model.TrailDirection.Down:
                        return Model.TrailDirection.Up;
                    case Model.TrailDirection.Left:
                        return Model.TrailDirection.Right;
                    case Model.TrailDirection.Right:
                        return Model.TrailDirection.Left;
                    default:
                        break;
                }
                break;
            case Model.BlockType.UpToLeft:
                switch (trailDirection) {
                    case Model.TrailDirection.Up:
                        return Model.TrailDirection.Left;
                    case Model.TrailDirection.Down:
                        return Model.TrailDirection.Right;
                    case Model.TrailDirection.Left:
                        return Model.TrailDirection.Up;
                    case Model.TrailDirection.Right:
                        return Model.TrailDirection.Down;
                    default:
                        break;
                }
                break;
            case Model.BlockType.UpToRight:
                switch (trailDirection) {
                    case Model.TrailDirection.Up:
                        return Model.TrailDirection.Right;
                    case Model.TrailDirection.Down:
                        return Model.TrailDirection.Left;
                    case Model.TrailDirection.Left:
                        return Model.TrailDirection.Down;
                    case Model.TrailDirection.Right:
                        return Model.TrailDirection.Up;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
        return Model.TrailDirection.None;
    }

    public void Refresh() {
        // The flags are copied into a new TileData, so listeners get a snapshot rather than the
        // tile itself.
        TileData data = new TileData();
        data.UpTrailValid = upTrailValid;
        data.AnotherTrailValid = anotherTrailValid;
        data.BlockType = BlockType;
        EventController.Instance.Dispatch(GameEventType.Refresh, Name, data);
    }
}
