/*
 * Tests that play the scene built by SceneBuilder as a player would, through the Program helpers.
 * Each test gets fresh singletons, a seeded Random and an empty save folder from the GameTest
 * constructor. Start builds the scene and calls Program.Settle before any check. StartWhere
 * instead tries seeds until the first frame shows a wanted start. To restart the game in a test,
 * it calls FreshSingletons and then Start again; the save folder is kept, so a saved game, the
 * best score and the queue side can carry over.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, on the scene the example builds, driven as a player does.
/// </summary>
public class JobTests : GameTest
{
    static void Start()
    {
        SceneBuilder.Build();
        Program.Settle();
    }

    /// <summary>
    /// Starts on the first seed whose start shows what the test wants.
    /// </summary>
    static void StartWhere(Func<bool> wanted)
    {
        // The loop has no upper bound, so a condition that no seed meets never returns.
        // FreshSingletons empties the scene on each try, so scenes from earlier seeds do not pile
        // up.
        for (int seed = 0; ; seed++)
        {
            FreshSingletons();
            UnityEngine.Random.InitState(seed);
            SceneBuilder.Build();
            // Only one frame runs before the check, so wanted sees the state after the first
            // frame, before any settling.
            Engine.RunFrame();
            if (wanted())
            {
                Program.Settle();
                return;
            }
        }
    }

    static void RunFrames(int count)
    {
        for (int frame = 0; frame < count; frame++)
        {
            Engine.RunFrame();
        }
    }

    static int FreeTile()
    {
        // The 16 tiles are numbered k = row * 4 + column, so k = 6 is tile (1, 2). FirstOrDefault
        // gives 0 when no tile shows ".", which is why a full board sends the drop to tile 0x0.
        return Enumerable.Range(0, 16).FirstOrDefault(k => Program.Tile(k / 4, k % 4) == ".");
    }

    /// <summary>
    /// Drops on the first free tile, or on tile 0x0 when the board is full, until done.
    /// </summary>
    static void PlayUntil(Func<bool> done)
    {
        for (int drops = 0; !done(); drops++)
        {
            // This caps the run at 100 drops, so a game that never reaches done fails instead of
            // looping forever.
            Assert.True(drops < 100);
            // FreeTile is called twice, and both calls see the same board because nothing changes
            // between them.
            Program.Drop(FreeTile() / 4, FreeTile() % 4);
            Program.Settle();
        }
    }

    static bool GameOverShown()
    {
        return GameObject.Find("GameOverText").GetComponent<Text>().enabled;
    }

    static float RestartAlpha()
    {
        return GameObject.Find("RestartButton").GetComponent<Image>().color.a;
    }

    [Fact]
    public void StartShowsAnEmptyBoardColouredSourcesAQueueOfThreeAndZeroes()
    {
        Start();
        Assert.All(Enumerable.Range(0, 16), k => Assert.Equal(".", Program.Tile(k / 4, k % 4)));
        Assert.All(new[] { "Up", "Down", "Left", "Right" }.SelectMany(side => Enumerable.Range(0, 4).Select(i => Program.Source(side, i))),
            color => Assert.Contains(color, new[] { "red", "blue", "yellow" }));
        // Every block waiting in the queue has a type that starts with "UpTo".
        Assert.All(Program.Queue(), block => Assert.StartsWith("UpTo", block));
        Assert.NotNull(GameObject.Find("NewBlock").GetComponent<Draggable>());
        Assert.Equal(new[] { "0", "0", "0" }, new[] { "ScoreText", "BestScoreText", "EraserCountText" }.Select(Program.Text));
        Assert.False(GameOverShown());
    }

    [Fact]
    public void DropPutsTheBlockOnAFreeTileAndNotOnAnOccupiedOneOrOffTheBoard()
    {
        Start();
        string[] queue = Program.Queue();
        Assert.Equal("hovering at (1, 1): tile highlighted, eraser hint ''", Program.Drop(1, 1));
        Program.Settle();
        // A placed block shows its type followed by " uo", and the other two blocks of the queue
        // move up one place.
        Assert.Equal(queue[0] + " uo", Program.Tile(1, 1));
        Assert.Equal(queue.Skip(1), Program.Queue().Take(2));
        // Save "c" exists once a block has been placed.
        Assert.True(SaveLoadSystem.Exists("c"));

        queue = Program.Queue();
        Vector3 home = GameObject.Find("NewBlock").transform.position;
        // On an occupied tile the hover shows no highlight. Off the board at (9, 9), the drop
        // leaves the queue unchanged and the dragged block goes back to where it started.
        Assert.Equal("hovering at (1, 1): tile not highlighted, eraser hint ''", Program.Drop(1, 1));
        Program.Settle();
        Program.Drop(9, 9);
        Program.Settle();
        Assert.Equal(queue, Program.Queue());
        Assert.Equal(home, GameObject.Find("NewBlock").transform.position);
    }

    [Fact]
    public void TrailBetweenSameColouredSourcesFlowsAwayAndScores()
    {
        // Left0 - 0x0 - 0x1 - Left1, then Down0 - 0x0 - 1x0 - Down1.
        StartWhere(() => Program.Queue().SequenceEqual(new[] { "UpToLeft", "UpToRight", "UpToRight" })
            && Program.Source("Left", 0) == Program.Source("Left", 1) && Program.Source("Down", 0) == Program.Source("Down", 1));
        string announced = null;
        EventController.Instance.Add(GameEventType.SourceColorChanged, "ColorSourceLeft0", ob => announced = ob.ToString().ToLower());
        Program.Drop(0, 0);
        Program.Settle();
        Program.Drop(0, 1);
        // After 10 frames the flow has not ended yet. The tile still shows "uo" and no points are
        // given until Settle.
        RunFrames(10);
        Assert.Equal("UpToLeft uo", Program.Tile(0, 0));
        Assert.Equal("0", Program.Text("ScoreText"));

        Program.Settle();
        Assert.Equal("UpToLeft -o", Program.Tile(0, 0));
        Assert.Equal("UpToRight u-", Program.Tile(0, 1));
        // Left0 announces its new colour on SourceColorChanged, and that colour is what
        // Program.Source then reports.
        Assert.Equal(announced, Program.Source("Left", 0));
        // A trail of two tiles scores 2, because 2 to the power 1.4 is about 2.64 and is rounded
        // down.
        Assert.Equal("2", Program.Text("ScoreText"));
        Assert.Equal("2", Program.Text("BestScoreText"));

        Program.Drop(1, 0);
        Program.Settle();
        // The second trail, through tiles 0x0 and 1x0, clears tile 0x0 and adds another 2 points,
        // for 4 in all.
        Assert.Equal(".", Program.Tile(0, 0));
        Assert.Equal("UpToRight u-", Program.Tile(1, 0));
        Assert.Equal("4", Program.Text("ScoreText"));
        Assert.Equal("4", Program.Text("BestScoreText"));
    }

    [Fact]
    public void AnEraserIsEarnedAndSpentOnAnOccupiedTile()
    {
        Start();
        PlayUntil(() => Program.Text("EraserCountText") != "0");
        Assert.Equal("1", Program.Text("EraserCountText"));
        // The first eraser comes at 6 points and the next at 14, so the fill is the share of that
        // 8-point gap already reached. For example, 10 points gives 0.5. The check allows a
        // difference of two decimal places.
        Assert.Equal((int.Parse(Program.Text("ScoreText")) - 6) / 8f, GameObject.Find("Fill").GetComponent<Image>().fillAmount, 2);

        string next = Program.Queue()[0];
        // The chosen tile holds a block of a different type from the next one, so the StartsWith
        // check below can only pass if the block was really replaced.
        int k = Enumerable.Range(0, 16).First(k => Program.Tile(k / 4, k % 4) is var tile && tile != "." && !tile.StartsWith(next));
        Assert.Equal($"hovering at ({k / 4}, {k % 4}): tile highlighted, eraser hint '-1'", Program.Drop(k / 4, k % 4));
        Program.Settle();
        Assert.StartsWith(next, Program.Tile(k / 4, k % 4));
        Assert.Equal("0", Program.Text("EraserCountText"));
    }

    [Fact]
    public void AFullBoardWithNoEraserEndsTheGame()
    {
        Start();
        PlayUntil(GameOverShown);
        Assert.DoesNotContain(".", Enumerable.Range(0, 16).Select(k => Program.Tile(k / 4, k % 4)));
        Assert.Equal("0", Program.Text("EraserCountText"));
        // With the game over shown, the restart button's alpha is below 1, and the saved game "c"
        // has been deleted.
        Assert.True(RestartAlpha() < 1f);
        Assert.False(SaveLoadSystem.Exists("c"));
    }

    [Fact]
    public void RestartIsIgnoredWhileATrailFlowsAndOtherwiseStartsAFreshGame()
    {
        Start();
        // The loop drops blocks until the restart button is disabled. It runs only 10 frames after
        // each drop, so a trail is still flowing when the loop ends.
        for (int drops = 0; GameObject.Find("RestartButton").GetComponent<Button>().enabled; drops++)
        {
            Assert.True(drops < 100);
            Program.Drop(FreeTile() / 4, FreeTile() % 4);
            RunFrames(10);
        }
        // A click while the trail flows is ignored, so the score is not reset to 0.
        Program.Click("RestartButton");
        Program.Settle();
        Assert.NotEqual("0", Program.Text("ScoreText"));

        PlayUntil(GameOverShown);
        Program.Click("RestartButton");
        Program.Settle();
        // The extra frames give the restart button time to go back to full alpha.
        RunFrames(20);
        Assert.All(Enumerable.Range(0, 16), k => Assert.Equal(".", Program.Tile(k / 4, k % 4)));
        Assert.Equal(3, Program.Queue().Length);
        Assert.Equal(new[] { "0", "0" }, new[] { "ScoreText", "EraserCountText" }.Select(Program.Text));
        Assert.False(GameOverShown());
        Assert.Equal(1f, RestartAlpha());
    }

    [Fact]
    public void FlipMovesTheQueueToTheOtherSideAndTheNextStartKeepsIt()
    {
        Start();
        Assert.EndsWith("(on the right)", Program.Show());
        Program.Click("FlipButton");
        Assert.EndsWith("(on the left)", Program.Show());

        // The side chosen by the flip is still there after the restart because the save folder is
        // kept.
        FreshSingletons();
        Start();
        Assert.EndsWith("(on the left)", Program.Show());
    }

    [Fact]
    public void NextStartResumesTheSavedGameInEveryView()
    {
        Start();
        PlayUntil(() => Program.Text("EraserCountText") != "0");
        string shown = Program.Show();
        // At least one tile shows a flowed end, so the view being compared includes trail state.
        Assert.Matches("u-|-o", shown);

        FreshSingletons();
        // A different seed makes sure the restored view comes from the save and not from repeating
        // the same random draws.
        UnityEngine.Random.InitState(2);
        Start();
        Assert.Equal(shown, Program.Show());
    }

    [Fact]
    public void BestScoreIsKeptIntoANewGame()
    {
        Start();
        PlayUntil(GameOverShown);
        string best = Program.Text("BestScoreText");
        Assert.NotEqual("0", best);

        FreshSingletons();
        Start();
        Assert.Equal("0", Program.Text("ScoreText"));
        Assert.Equal(best, Program.Text("BestScoreText"));
    }

    [Fact]
    public void ConsecutiveRunsTweensInTurnOnOneObjectThenRemovesItself()
    {
        Start();
        GameObject score = GameObject.Find("ScoreText");
        // The two ValueTo tweens both write to ScoreText through OnITweenUpdate, and the second
        // one starts only after the first has ended.
        ITweenUtil.Consecutive(score,
            (ITweenFunc)iTween.ValueTo, iTween.Hash("from", 0, "to", 10, "time", 0.5f, "onupdate", "OnITweenUpdate"),
            (ITweenFunc)iTween.ValueTo, iTween.Hash("from", 100, "to", 110, "time", 0.5f, "onupdate", "OnITweenUpdate"));
        RunFrames(20);
        Assert.InRange(int.Parse(Program.Text("ScoreText")), 1, 9);
        RunFrames(10);
        Assert.InRange(int.Parse(Program.Text("ScoreText")), 100, 109);
        // The ITweenUtil component is gone once the last tween has started, even though that tween
        // is still running.
        Assert.Null(score.GetComponent<ITweenUtil>());
        RunFrames(30);
        // ValueTo's last update is exactly "to", so the final text is 110.
        Assert.Equal("110", Program.Text("ScoreText"));
    }
}
