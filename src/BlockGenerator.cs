/*
 * Keeps a five-slot queue of upcoming block types, each drawn at random from the three non-None
 * types. Initialize fills the queue so that no three neighbouring slots match. PopNextBlock shifts
 * the queue forward and redraws the last slot under the same rule, plus a rule that all three
 * types must appear among the five, then dispatches NewBlockPushed. GetNextBlockType reads the
 * head, and Refresh broadcasts the whole array.
 */
using UnityEngine;

[System.Serializable]
public class BlockGenerator {
    /// <summary>
    /// Index 0 is the block placed next; index 4 is the newest draw.
    /// </summary>
    private Model.BlockType[] nextBlockType = new Model.BlockType[5];

    public BlockGenerator() {
    }

    public void Initialize() {
        nextBlockType[0] = GetRandomBlockType();
        nextBlockType[1] = GetRandomBlockType();
        // Slot 2 is redrawn only while slots 0, 1 and 2 would all be equal; for example, UpToLeft,
        // UpToLeft forces slot 2 to be a different type.
        do {
            nextBlockType[2] = GetRandomBlockType();
        } while(nextBlockType[0] == nextBlockType[1] && nextBlockType[1] == nextBlockType[2]);
        do {
            nextBlockType[3] = GetRandomBlockType();
        } while(nextBlockType[1] == nextBlockType[2] && nextBlockType[2] == nextBlockType[3]);
        do {
            nextBlockType[4] = GetRandomBlockType();
        } while(nextBlockType[2] == nextBlockType[3] && nextBlockType[3] == nextBlockType[4]);
    }

    private Model.BlockType GetRandomBlockType() {
        return MathUtil.RandomGet(Model.BlockType.UpToDown, Model.BlockType.UpToLeft, Model.BlockType.UpToRight);
    }

    public void PopNextBlock() {
        nextBlockType[0] = nextBlockType[1];
        nextBlockType[1] = nextBlockType[2];
        nextBlockType[2] = nextBlockType[3];
        nextBlockType[3] = nextBlockType[4];
        // The inner loop forbids three equal slots at the end, and the outer loop keeps drawing
        // until ExistAllIn5 sees every type somewhere in the five slots.
        do {
            do {
                nextBlockType[4] = GetRandomBlockType();
            } while(nextBlockType[2] == nextBlockType[3] && nextBlockType[3] == nextBlockType[4]);
        } while (!ExistAllIn5());
        // The event carries slot 2, not the head or the new draw.
        EventController.Instance.Dispatch(GameEventType.NewBlockPushed, nextBlockType[2]);
    }

    /// <summary>
    /// Returns true only when each of UpToDown, UpToLeft and UpToRight occurs at least once in the
    /// five slots; None entries are ignored.
    /// </summary>
    private bool ExistAllIn5() {
        bool upToDown = false, upToLeft = false, upToRight = false;
        for (int i = 0; i < 5; i++) {
            switch (nextBlockType[i]) {
                case Model.BlockType.UpToDown:
                    upToDown = true;
                    break;
                case Model.BlockType.UpToLeft:
                    upToLeft = true;
                    break;
                case Model.BlockType.UpToRight:
                    upToRight = true;
                    break;
                default:
                    break;
            }
        }
        return upToDown && upToLeft && upToRight;
    }

    public Model.BlockType GetNextBlockType() {
        return nextBlockType[0];
    }

    public void Refresh() {
        EventController.Instance.Dispatch(GameEventType.Refresh, "BlockGenerator", nextBlockType);
    }
}
