/*
 * Checks the rules of the game classes directly, without a scene: what Tiles does with blocks,
 * trails and colours, the score formula and best score, when erasers are earned, the order of the
 * block queue, and how EventController delivers events. The Tiles tests learn each source's colour
 * from the Refresh event that the source sends when it is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TilesTests : GameTest
{
    /// <summary>
    /// This is keyed by names such as "ColorSourceUp3", for each side and index below
    /// Model.CellSize. The listeners are added in the constructor so that they hear the sources of
    /// every Tiles built later.
    /// </summary>
    readonly Dictionary<string, Model.SourceColor> colors = new Dictionary<string, Model.SourceColor>();
    readonly List<string> recoloured = new List<string>();

    public TilesTests()
    {
        foreach (string side in new[] { "Up", "Down", "Left", "Right" })
        {
            for (int i = 0; i < Model.CellSize; i++)
            {
                string name = "ColorSource" + side + i;
                EventController.Instance.Add(GameEventType.Refresh, name, ob => colors[name] = (Model.SourceColor)ob);
                EventController.Instance.Add(GameEventType.SourceColorChanged, name, ob => recoloured.Add(name));
            }
        }
    }

    /// <summary>
    /// The first seeded board whose sources, as they announce them, are coloured as wanted.
    /// </summary>
    Tiles TilesWhere(Func<Dictionary<string, Model.SourceColor>, bool> wanted)
    {
        // Each new Tiles overwrites the colours of the last one, so wanted always sees the current
        // board. If no seed fits, the loop never ends.
        for (int seed = 0; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            var tiles = new Tiles();
            if (wanted(colors))
            {
                return tiles;
            }
        }
    }

    [Fact]
    public void DifferentColoursOrALoopScoreNothingAndAnOccupiedCellIsRefused()
    {
        Tiles tiles = TilesWhere(c => c["ColorSourceUp3"] != c["ColorSourceRight3"]);

        // A return value of 0 means no points were scored. Neither the block on two differently
        // coloured sources nor the four-block loop changes any source's colour.
        Assert.Equal(0, tiles.AddNewBlock(Model.BlockType.UpToRight, 3, 3));
        // A loop through 1x1, 2x1, 2x2 and 1x2.
        Assert.Equal(0, tiles.AddNewBlock(Model.BlockType.UpToRight, 1, 1));
        Assert.Equal(0, tiles.AddNewBlock(Model.BlockType.UpToLeft, 2, 1));
        Assert.Equal(0, tiles.AddNewBlock(Model.BlockType.UpToRight, 2, 2));
        Assert.Equal(0, tiles.AddNewBlock(Model.BlockType.UpToLeft, 1, 2));
        Assert.Empty(recoloured);
        Assert.True(tiles.HasBlock(3, 3) && tiles.HasBlock(1, 2));

        // A return value of -1 means the cell was refused because it is already occupied.
        Assert.Equal(-1, tiles.AddNewBlock(Model.BlockType.UpToDown, 1, 1));
    }
}

public class ScoreAndEraserTests : GameTest
{
    [Fact]
    public void ScoreGrowsByLengthToThePowerOf1Point4AndKeepsTheBestInB()
    {
        var score = new Score();
        // A trail of length 3 scores 4, because 3 to the power 1.4 is about 4.66 and is rounded
        // down. The best score is saved under "b".
        score.AddByTrailLength(3);
        Assert.Equal(4, score.Get());
        Assert.Equal(4, (int)SaveLoadSystem.Load("b"));

        int best = 0;
        Listen(GameEventType.BestScoreUpdated, ob => best = (int)ob);
        // A new Score loads the saved best of 4. Adding 2 does not beat it, so BestScoreUpdated
        // reports 4 and the save is unchanged.
        new Score().Add(2);
        Assert.Equal(4, best);
        Assert.Equal(4, (int)SaveLoadSystem.Load("b"));
    }

    [Fact]
    public void ErasersComeAt6_14_24_36AndSeveralAtOnce()
    {
        var updates = new List<EraserData>();
        Listen(GameEventType.EraserUpdated, ob => updates.Add((EraserData)ob));
        var eraser = new Eraser();
        foreach (int score in new[] { 5, 6, 10, 14, 23, 24, 36 })
        {
            eraser.UpdateCount(score);
        }
        // The thresholds are 6, 14, 24 and 36, with gaps of 8, 10 and 12. Every UpdateCount sends
        // an EraserUpdated event. Score 10 gives a rate of 0.5 because (10 - 6) / 8 = 0.5.
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 4 }, updates.Select(each => each.Count));
        Assert.Equal(0.5f, updates[2].Rate);

        // A fresh Eraser that jumps straight to 36 earns all four erasers at once.
        new Eraser().UpdateCount(36);
        Assert.Equal(4, updates.Last().Count);

        eraser.Reset();
        eraser.UpdateCount(3);
        // After Reset the first threshold is 6 again, so 3 points gives a rate of 3 / 6 = 0.5.
        Assert.Equal(0.5f, updates.Last().Rate);
    }
}

public class BlockGeneratorTests : GameTest
{
    [Fact]
    public void QueueNeverHoldsThreeEqualInARowAndHoldsAllThreeTypesInFive()
    {
        Model.BlockType[] queue = null;
        EventController.Instance.Add(GameEventType.Refresh, "BlockGenerator", ob => queue = (Model.BlockType[])ob);
        var generator = new BlockGenerator();
        generator.Initialize();
        for (int i = 0; i < 200; i++)
        {
            generator.PopNextBlock();
            generator.Refresh();
            Assert.Equal(3, queue.Distinct().Count());
            // Refresh sends at least five blocks, since k + 2 reaches index 4. No three blocks in
            // a row are the same, and all three types appear.
            Assert.DoesNotContain(Enumerable.Range(0, 3), k => queue[k] == queue[k + 1] && queue[k + 1] == queue[k + 2]);
        }
    }
}

public class EventControllerTests : GameTest
{
    [Fact]
    public void NullIdentifierHearsAllOthersTheirOwnAndRemoveTakesOutOneCopy()
    {
        var heard = new List<string>();
        EventCallback own = ob => heard.Add("A" + ob);
        EventController.Instance.Add(GameEventType.ScoreUpdated, "A", own);
        // Adding the same callback twice means "A" hears each of its events twice. Listen uses no
        // identifier, so that callback hears events sent to "A", to "B" and to no one.
        EventController.Instance.Add(GameEventType.ScoreUpdated, "A", own);
        Listen(GameEventType.ScoreUpdated, ob => heard.Add("all" + ob));

        EventController.Instance.Dispatch(GameEventType.ScoreUpdated, "A", 1);
        EventController.Instance.Dispatch(GameEventType.ScoreUpdated, "B", 2);
        EventController.Instance.Dispatch(GameEventType.ScoreUpdated, 3);
        Assert.Equal(new[] { "A1", "A1", "all1", "all2", "all3" }, heard);

        heard.Clear();
        // Remove takes out only one of the two copies, so "A4" is heard once.
        EventController.Instance.Remove(GameEventType.ScoreUpdated, "A", own);
        EventController.Instance.Dispatch(GameEventType.ScoreUpdated, "A", 4);
        Assert.Equal(new[] { "A4", "all4" }, heard);
    }
}
