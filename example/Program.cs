// The start: does the engine's part for the game's scripts. It builds the scene they look up, runs
// frames, turns typed commands into mouse input and button clicks, and prints what the views show.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Builds the scene and settles it before the first print, so every Start and any opening
    /// animation have run by the time the board is read. Each accepted command is followed by
    /// another Settle and a print.
    /// </summary>
    public static void Main()
    {
        SceneBuilder.Build();
        Settle();
        Console.WriteLine(Show());
        string line;
        // The loop ends at the end of input or on "quit". An empty or unknown line prints the
        // usage and, through the continue, skips the Settle and the reprint.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string command = line.Trim();
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A drop needs exactly three words. The numbers are parsed with the invariant culture,
            // so "1.5" works in any locale; anything else falls through to the usage line.
            if (words.Length == 3 && words[0] == "drop"
                && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                Console.WriteLine(Drop(x, y));
            }
            else if (command == "restart")
            {
                Click("RestartButton");
            }
            else if (command == "flip")
            {
                Click("FlipButton");
            }
            else if (command == "save")
            {
                // GameObject.Find returns only an active object, so a missing or inactive RootView
                // throws a NullReferenceException here; the same holds for Load below.
                GameObject.Find("RootView").GetComponent<RootView>().Save();
            }
            else if (command == "load")
            {
                GameObject.Find("RootView").GetComponent<RootView>().Load();
            }
            else
            {
                Console.WriteLine("usage: drop X Y | restart | flip | save | load | quit");
                continue;
            }
            Settle();
            Console.WriteLine(Show());
        }
    }

    /// <summary>
    /// Presses the mouse on NewBlock, drags it to (x, y) over a few frames and releases it there.
    /// Returns what shows while it hovers just before the release.
    /// </summary>
    public static string Drop(float x, float y)
    {
        Vector3 from = GameObject.Find("NewBlock").transform.position;
        // The press is set at NewBlock's own position, and Input reports it only during the next
        // RunFrame.
        Input.mousePosition = from;
        Input.SetMouseButton(true);
        Engine.RunFrame();
        // Moves the mouse in five equal steps, so step 5 lands on (x, y). For example, from (1.5,
        // -3) to (2, 3), step 1 gives (1.6, -1.8).
        for (int step = 1; step <= 5; step++)
        {
            Input.mousePosition = new Vector3(from.x + (x - from.x) * step / 5, from.y + (y - from.y) * step / 5, 0f);
            Engine.RunFrame();
        }
        // An extra frame with the mouse held still lets the hover state catch up before it is
        // read.
        Engine.RunFrame();
        // The tile name is built from the floats as typed, so "2 3" finds Tile2x3. A fractional
        // coordinate such as 1.5 matches no tile name.
        GameObject tile = GameObject.Find("Tile" + x + "x" + y);
        // The Material stub returns 0 for a float that was never set, so the tile counts as
        // highlighted only once something sets _OverlapAlpha above zero.
        string hover = tile == null ? "no tile under it"
            : tile.transform.Find("Overlap").GetComponent<SpriteRenderer>().material.GetFloat("_OverlapAlpha") > 0f
            ? "tile highlighted" : "tile not highlighted";
        hover = $"hovering at ({x}, {y}): {hover}, eraser hint '{Text("EraserUseText")}'";
        // The release is seen by the frame that follows, which is where the drop itself is
        // handled.
        Input.SetMouseButton(false);
        Engine.RunFrame();
        return hover;
    }

    public static void Click(string button)
    {
        // This skips mouse position and colliders entirely. In the stub, a Button that is not
        // enabled ignores the click.
        GameObject.Find(button).GetComponent<Button>().OnPointerClick(new PointerEventData());
    }

    /// <summary>
    /// Runs five seconds of frames, long enough for every animation a drop starts.
    /// </summary>
    public static void Settle()
    {
        // With deltaTime at 0.02, 5 / 0.02 gives about 250 frames. The float bound is compared on
        // every pass of the loop.
        for (int frame = 0; frame < 5f / Time.deltaTime; frame++)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// The board with its sources around it (row 3 on top), then the texts and the queue.
    /// </summary>
    public static string Show()
    {
        var shown = new StringBuilder();
        // The Up sources sit above the board, so they print first.
        shown.AppendLine(Row("", i => Source("Up", i), ""));
        // j counts down so the highest row prints first and the board reads with row 0 at the
        // bottom. The Left and Right sources frame each row.
        for (int j = Model.CellSize - 1; j >= 0; j--)
        {
            shown.AppendLine(Row(Source("Left", j), i => Tile(i, j), Source("Right", j)));
        }
        shown.AppendLine(Row("", i => Source("Down", i), ""));
        shown.AppendLine($"score {Text("ScoreText")}   best {Text("BestScoreText")}   erasers {Text("EraserCountText")}"
            + $" (bar {GameObject.Find("Fill").GetComponent<Image>().fillAmount:0.00})");
        string[] queue = Queue();
        // Only the sign of Next2BlockPlace's local x is read. SceneBuilder places it at +1.5,
        // which prints "right".
        float next2X = GameObject.Find("Next2BlockPlace").transform.localPosition.x;
        shown.Append($"queue: {queue[0]}, then {queue[1]}, {queue[2]} (on the {(next2X > 0 ? "right" : "left")})");
        if (GameObject.Find("GameOverText").GetComponent<Text>().enabled)
        {
            shown.Append("\nGAME OVER");
        }
        return shown.ToString();
    }

    static string Row(string left, Func<int, string> cell, string right)
    {
        // The left label is padded to 8 characters and each cell to 13, so the columns line up.
        // TrimEnd drops the padding when the right label is empty.
        return ($"{left,-8}" + string.Concat(Enumerable.Range(0, Model.CellSize).Select(i => $"{cell(i),-13}")) + right).TrimEnd();
    }

    /// <summary>
    /// The block to drop next, then the two waiting beside it.
    /// </summary>
    public static string[] Queue()
    {
        Transform generator = GameObject.Find("BlockGenerator").transform;
        // NewBlock is found by name under the generator, but the other two are whatever first
        // child each place holds. First throws if a place is empty.
        return new[] { generator.Find("NewBlock"), Child(generator.Find("Next2BlockPlace")), Child(generator.Find("Next3BlockPlace")) }
            .Select(Block).ToArray();
    }

    public static string Source(string side, int i)
    {
        // Every sprite field for one colour holds the same Sprite object, so the name printed is
        // the colour.
        return GameObject.Find("ColorSource" + side + i).GetComponent<SpriteRenderer>().sprite.name;
    }

    /// <summary>
    /// The block's type, then u and o for its up trail and its other trail while they show.
    /// </summary>
    public static string Tile(int i, int j)
    {
        // A tile's children are its Overlap and at most the one block placed on it. The first
        // child that is not Overlap counts as the block, and "." means the tile is empty. A full
        // cell reads like "UpToLeft u-".
        Transform block = GameObject.Find("Tile" + i + "x" + j).transform.Cast<Transform>()
            .FirstOrDefault(each => each.name != "Overlap");
        if (block == null)
        {
            return ".";
        }
        return Block(block) + " " + (Shows(block, "TrailUp") ? "u" : "-") + (Shows(block, "TrailAnother") ? "o" : "-");
    }

    static bool Shows(Transform block, string trail)
    {
        // Reads only the renderer's enabled flag, not its sprite or colour.
        return block.Find(trail).GetComponent<SpriteRenderer>().enabled;
    }

    static string Block(Transform block)
    {
        // Prefab blocks carry a sprite named after their type, and clones share that sprite, so
        // this prints types such as "UpToDown".
        return block.GetComponent<SpriteRenderer>().sprite.name;
    }

    static Transform Child(Transform parent)
    {
        return parent.Cast<Transform>().First();
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }
}

/// <summary>
/// Builds the scene the scripts look up: 1 unit is 1 tile, tile i x j at (i, j), placeholder sprites
/// named after their colour or block type.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// These three sprites are shared by every source view and trail flow, which is why Show can
    /// print colours by sprite name.
    /// </summary>
    static readonly Sprite Red = new Sprite { name = "red" };
    static readonly Sprite Blue = new Sprite { name = "blue" };
    static readonly Sprite Yellow = new Sprite { name = "yellow" };

    public static void Build()
    {
        Make("Main Camera", null, 0f, 0f).AddComponent<Camera>();
        GameObject root = Make("RootView", null, 0f, 0f);
        GameObject tiles = Make("Tiles", root, 0f, 0f);
        for (int i = 0; i < Model.CellSize; i++)
        {
            for (int j = 0; j < Model.CellSize; j++)
            {
                // Tiles sits at the origin, so tile i x j is at world (i, j). With the stub's
                // default 1 x 1 box, it covers i ± 0.5 by j ± 0.5.
                GameObject tile = Make("Tile" + i + "x" + j, tiles, i, j);
                tile.AddComponent<TileView>();
                tile.AddComponent<BoxCollider2D>();
                tile.AddComponent<AudioSource>();
                Make("Overlap", tile, 0f, 0f).AddComponent<SpriteRenderer>();
            }
        }
        foreach (string side in new[] { "Up", "Down", "Left", "Right" })
        {
            GameObject sources = Make("ColorSources" + side, root, 0f, 0f);
            for (int k = 0; k < Model.CellSize; k++)
            {
                (int x, int y) = side switch { "Up" => (k, 4), "Down" => (k, -1), "Left" => (-1, k), _ => (4, k) };
                GameObject source = Make("ColorSource" + side + k, sources, x, y);
                source.AddComponent<SpriteRenderer>();
                ColorSourceView view = source.AddComponent<ColorSourceView>();
                view.redSprite = view.redSourceSprite = view.redFlowSprite = Red;
                view.blueSprite = view.blueSourceSprite = view.blueFlowSprite = Blue;
                view.yellowSprite = view.yellowSourceSprite = view.yellowFlowSprite = Yellow;
                Make("Overlap", source, 0f, 0f).AddComponent<SpriteRenderer>();
                Make("FlowOverlap", source, 0f, 0f).AddComponent<SpriteRenderer>();
            }
        }
        GameObject prefabs = Make("Prefabs", null, 0f, 0f);
        // Keeping Prefabs inactive stops its blocks from being woken, updated, found by name or
        // colliding. Instantiate copies a block to the scene root, where the copy is active.
        prefabs.SetActive(false);
        GameObject[] blocks = new[] { "UpToDown", "UpToLeft", "UpToRight" }.Select(type => Block(type, prefabs)).ToArray();

        // With these offsets, NewBlock's place is at (1.5, -3), Next2BlockPlace at (3, -3) and
        // Next3BlockPlace at (4.5, -3).
        GameObject generator = Make("BlockGenerator", null, 1.5f, -3f);
        generator.AddComponent<BlockGeneratorView>();
        Make("Next2BlockPlace", generator, 1.5f, 0f);
        Make("Next3BlockPlace", generator, 3f, 0f);

        GameObject score = Label("ScoreText", "0");
        // The AudioSource is added before ScoreView because AddComponent runs Awake at once, so
        // the source already exists when that Awake runs.
        score.AddComponent<AudioSource>();
        score.AddComponent<ScoreView>();
        Label("BestScoreText", "0").AddComponent<BestScoreView>();
        Label("EraserCountText", "0").AddComponent<EraserView>();
        Label("EraserUseText", "");
        Make("Fill", null, 0f, 0f).AddComponent<Image>();
        Label("GameOverText", "Game Over").AddComponent<GameOverTextView>();
        GameObject restart = Make("RestartButton", null, -1f, -3f);
        restart.AddComponent<Image>();
        restart.AddComponent<Button>().onClick.AddListener(restart.AddComponent<RestartButton>().Restart);
        GameObject flip = Make("FlipButton", null, 5f, -3f);
        flip.AddComponent<Image>();
        flip.AddComponent<Button>().onClick.AddListener(flip.AddComponent<FlipButton>().OnButtonPushed);

        root.AddComponent<AnimationController>();
        // RootView's Awake runs inside AddComponent, before the prefab fields below are set. They
        // are in place by its Start, which runs on the first RunFrame.
        RootView rootView = root.AddComponent<RootView>();
        rootView.blockUpToDown = blocks[0];
        rootView.blockUpToLeft = blocks[1];
        rootView.blockUpToRight = blocks[2];
    }

    static GameObject Block(string type, GameObject prefabs)
    {
        GameObject block = Make("block" + type, prefabs, 0f, 0f);
        block.AddComponent<SpriteRenderer>().sprite = new Sprite { name = type };
        block.AddComponent<BoxCollider2D>();
        block.AddComponent<BlockView>();
        Make("TrailUp", block, 0f, 0f).AddComponent<SpriteRenderer>();
        Make("TrailAnother", block, 0f, 0f).AddComponent<SpriteRenderer>();
        foreach (string name in new[] { "TrailFlowUp", "TrailFlowAnother" })
        {
            GameObject flow = Make(name, block, 0f, 0f);
            flow.AddComponent<SpriteRenderer>();
            TrailFlow trailFlow = flow.AddComponent<TrailFlow>();
            trailFlow.flowRedSprite = Red;
            trailFlow.flowBlueSprite = Blue;
            trailFlow.flowYellowSprite = Yellow;
        }
        return block;
    }

    static GameObject Label(string name, string text)
    {
        GameObject label = Make(name, null, 0f, 0f);
        label.AddComponent<Text>().text = text;
        return label;
    }

    static GameObject Make(string name, GameObject parent, float x, float y)
    {
        var made = new GameObject(name);
        // Passing false and then setting localPosition makes x and y relative to the parent. A
        // null parent puts the object at the scene root.
        made.transform.SetParent(parent?.transform, false);
        made.transform.localPosition = new Vector3(x, y, 0f);
        return made;
    }
}
