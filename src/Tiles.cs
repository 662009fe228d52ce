/*
 * Holds the board model: a CellSize by CellSize grid of tiles and one color source per row or
 * column on each edge. AddNewBlock places a block and follows both trails through it with the
 * recursive CheckCompletedTrail. DeleteCompleteTrail then erases each trail whose two end sources
 * share a color, after which blocks left without any trail are removed and the length of the
 * erased trails is returned as score. Grid x grows to the right and y upward, so row y meets
 * colorSourcesLeft[y] and colorSourcesRight[y], and column x meets colorSourcesDown[x] and
 * colorSourcesUp[x].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Tiles
{
  Tile[,] tiles = new Tile[Model.CellSize, Model.CellSize];
  ColorSource[] colorSourcesLeft = new ColorSource[Model.CellSize];
  ColorSource[] colorSourcesRight = new ColorSource[Model.CellSize];
  ColorSource[] colorSourcesDown = new ColorSource[Model.CellSize];
  ColorSource[] colorSourcesUp = new ColorSource[Model.CellSize];

  public Tiles()
  {
    for (int x = 0; x < Model.CellSize; x++)
    {
      for (int y = 0; y < Model.CellSize; y++)
      {
        tiles[x, y] = new Tile("Tile" + x + "x" + y);
      }
      // Each source stores the direction pointing into the grid, so a left-edge source points
      // Right.
      colorSourcesLeft[x] = new ColorSource("ColorSourceLeft" + x, Model.TrailDirection.Right);
      colorSourcesRight[x] = new ColorSource("ColorSourceRight" + x, Model.TrailDirection.Left);
      colorSourcesUp[x] = new ColorSource("ColorSourceUp" + x, Model.TrailDirection.Down);
      colorSourcesDown[x] = new ColorSource("ColorSourceDown" + x, Model.TrailDirection.Up);
    }
  }

  /// <summary>
  /// modelの主座標を改修して仕方なくビュー視点のx,yで判定している
  /// </summary>
  public bool HasBlock(int x, int y)
  {
    return tiles[x, y].HasBlock();
  }

  public void DeleteBlock(int x, int y)
  {
    tiles[x, y].DeleteBlock();
  }

  /// <summary>
  /// ブロック配置処理
  /// </summary>
  /// <param name="blockType">配置するブロックのタイプ</param>
  /// <param name="x">プレイヤー視点のx</param>
  /// <param name="y">プレイヤー視点のy</param>
  /// <returns></returns>
  public int AddNewBlock(Model.BlockType blockType, int x, int y)
  {
    //ブロックを置く座標が不正もしくは、ブロックが置かれていないかどうかチェック
    if (x < 0 || y < 0 || tiles[x, y].HasBlock())
    {
      // -1 marks a rejected placement, kept apart from a score of 0.
      return -1;
    }

    tiles[x, y].AddBlock(blockType);

    //ブロックが線をつなげるかチェック
    Model.TrailDirection upDir = tiles[x, y].TrailWhereToGoFrom(Model.TrailDirection.Up);
    Model.TrailDirection downDir;
    Model.TrailDirection dir;
    // The block's other trail joins the two sides the Up trail leaves free: Left and Right when Up
    // pairs with Down, Down and Left when it pairs with Right, and otherwise Down and Right.
    // downDir is where that trace starts and dir is its other end.
    if (upDir == Model.TrailDirection.Down)
    {
      downDir = Model.TrailDirection.Left;
      dir = Model.TrailDirection.Right;
    }
    else if (upDir == Model.TrailDirection.Right)
    {
      downDir = Model.TrailDirection.Down;
      dir = Model.TrailDirection.Left;
    }
    else
    {
      downDir = Model.TrailDirection.Down;
      dir = Model.TrailDirection.Right;
    }

    TrailData trailupData = new TrailData(x, y, Model.TrailDirection.Up);
    TrailData traildownData = new TrailData(x, y, downDir);

    // The first walk enters the new tile from Up and runs to an edge, a gap, or back to the start.
    CheckCompletedTrail(trailupData, x, y, Model.TrailDirection.Up);
    //上側の線がつながっているとき
    if (trailupData.IsConnected && !trailupData.IsLoop)
    {
      //trail配列を反転してもう一回チェック関数を呼び出す
      trailupData.Trail.Reverse();
      // Example: the first walk gives [start, t1, t2], and reversing and dropping start leaves
      // [t2, t1]. The second walk from the other end appends start, u1 and u2, so the list runs
      // from ColorSource1's edge to ColorSource2's.
      trailupData.Trail.Remove(tiles[x, y]);
      CheckCompletedTrail(trailupData, x, y, upDir);
    }

    // When the first walk came back through the start tile's other trail, that trail is already in
    // trailupData and is not traced again.
    if (!trailupData.IsContainBothTrailOnStart)
    {
      //下側の線がチェックし終わっていないとき
      CheckCompletedTrail(traildownData, x, y, downDir);
      if (traildownData.IsConnected && !traildownData.IsLoop)
      {
        //trail配列を反転してもう一回チェック関数を呼び出す
        traildownData.Trail.Reverse();
        traildownData.Trail.Remove(tiles[x, y]);
        CheckCompletedTrail(traildownData, x, y, dir);
      }
    }

    DeleteCompleteTrail(trailupData);
    DeleteCompleteTrail(traildownData);

    //削除後、線が残っていないブロックを削除する
    for (int i = 0; i < Model.CellSize; i++)
    {
      // Erasing trails can leave blocks with no line at all, and those blocks are cleared so their
      // tiles become free.
      for (int j = 0; j < Model.CellSize; j++)
      {
        //全てのブロックを調べていく
        if (!tiles[i, j].HasBlock())
        {
          continue;
        }

        if (!tiles[i, j].TrailExists())
        {
          tiles[i, j].DeleteBlock();
        }
      }
    }
    //得点計算
    int score = 0;
    // Only trails erased by DeleteCompleteTrail count, so erased trails of 4 and 2 tiles score 6.
    if (trailupData.IsCompleted)
    {
      score += trailupData.Trail.Count;
    }
    if (traildownData.IsCompleted)
    {
      score += traildownData.Trail.Count;
    }
    return score;
  }

  /// <summary>
  /// 置く場所がなくなっていないかどうかのチェック
  /// </summary>
  public bool IsNoSpace()
  {
    // True only when every tile holds a block.
    bool noSpace = true;
    for (int i = 0; i < Model.CellSize; i++)
    {
      for (int j = 0; j < Model.CellSize; j++)
      {
        if (!tiles[i, j].HasBlock())
        {
          noSpace = false;
        }
      }
    }
    return noSpace;
  }

  /// <summary>
  /// Adds one tile per call and recurses into the neighbor on the exit side, with fromDir as the
  /// side it enters. A missing block, or a tile without a trail on fromDir, ends the walk
  /// unconnected.
  /// </summary>
  void CheckCompletedTrail(TrailData trailData, int currentI, int currentJ, Model.TrailDirection fromDir)
  {
    //ブロックが置かれていないとき
    if (!tiles[currentI, currentJ].HasBlock())
    {
      trailData.IsConnected = false;
      return;
    }

    //繋がっているかどうか
    //現在のタイルが線を持っているかどうか
    if (!tiles[currentI, currentJ].TrailExists(fromDir))
    {
      trailData.IsConnected = false;
      return;
    }
    //現在地が始点と同じかつ、trailがすでに作られているとき
    if (currentI == trailData.StartX && currentJ == trailData.StartY && trailData.Trail.Count != 0)
    {
      //自分自身（線）に到達したか
      if (fromDir == trailData.StartDir)
      {
        // Reaching the start tile again through StartDir closes a loop, which is recorded as
        // connected but never erased.
        trailData.IsLoop = true;
        trailData.IsConnected = true;
        return;
      }
      //同じ始点から二つ違う線が生えているか
      if (tiles[currentI, currentJ].TrailWhereToGoFrom(fromDir) != trailData.StartDir)
      {
        trailData.IsContainBothTrailOnStart = true;
      }
    }

    trailData.Trail.Add(tiles[currentI, currentJ]);
    Model.TrailDirection trailDir = tiles[currentI, currentJ].TrailWhereToGoFrom(fromDir);
    switch (trailDir)
    {
      case Model.TrailDirection.Up:
        // Leaving the grid reaches the source on that edge: the first source found fills
        // ColorSource1 and the second fills ColorSource2.
        if (currentJ == Model.CellSize - 1)
        {
          if (trailData.ColorSource1 != null)
          {
            trailData.ColorSource2 = colorSourcesUp[currentI];
          }
          else
          {
            trailData.ColorSource1 = colorSourcesUp[currentI];
          }
          trailData.IsConnected = true;
          return;
        }
        CheckCompletedTrail(trailData, currentI, currentJ + 1, Model.TrailDirection.Down);
        break;
      case Model.TrailDirection.Left:
        if (currentI == 0)
        {
          if (trailData.ColorSource1 != null)
          {
            trailData.ColorSource2 = colorSourcesLeft[currentJ];
          }
          else
          {
            trailData.ColorSource1 = colorSourcesLeft[currentJ];
          }
          trailData.IsConnected = true;
          return;
        }
        CheckCompletedTrail(trailData, currentI - 1, currentJ, Model.TrailDirection.Right);
        break;
      case Model.TrailDirection.Right:
        if (currentI == Model.CellSize - 1)
        {
          if (trailData.ColorSource1 != null)
          {
            trailData.ColorSource2 = colorSourcesRight[currentJ];
          }
          else
          {
            trailData.ColorSource1 = colorSourcesRight[currentJ];
          }
          trailData.IsConnected = true;
          return;
        }
        CheckCompletedTrail(trailData, currentI + 1, currentJ, Model.TrailDirection.Left);
        break;
      case Model.TrailDirection.Down:
        if (currentJ == 0)
        {
          if (trailData.ColorSource1 != null)
          {
            trailData.ColorSource2 = colorSourcesDown[currentI];
          }
          else
          {
            trailData.ColorSource1 = colorSourcesDown[currentI];
          }
          trailData.IsConnected = true;
          return;
        }
        CheckCompletedTrail(trailData, currentI, currentJ - 1, Model.TrailDirection.Up);
        break;
    }
    return;
  }

  void DeleteCompleteTrail(TrailData trailData)
  {
    //線がつながっていて、自分自身と交わらないとき
    if (trailData.IsConnected && !trailData.IsLoop)
    {
      //ソースが同じ色かどうか
      bool getScore = trailData.ColorSource1.Color == trailData.ColorSource2.Color;
      // Both ends must be sources of the same color, while loops and walks that stop at a gap are
      // left alone.
      if (getScore)
      {
        // Slot 0 holds ColorSource1, slots 1 to Count hold the tiles in trail order, and the last
        // slot holds ColorSource2, so a 3-tile trail gives 5 entries for the TrailCompleted
        // animation.
        DeletedTrailData[] deletedTrailData = new DeletedTrailData[trailData.Trail.Count + 2];

        trailData.IsCompleted = true;
        Model.TrailDirection dir = trailData.ColorSource1.TrailDirection;
        deletedTrailData[0] = new DeletedTrailData();
        deletedTrailData[0].name = trailData.ColorSource1.Name;
        deletedTrailData[0].from = Model.GetReverseDirection(dir);
        deletedTrailData[0].to = dir;
        deletedTrailData[0].color = trailData.ColorSource1.Color;
        // The color is recorded before the source is given a new random one.
        trailData.ColorSource1.Randomize();
        for (int i = 0; i < trailData.Trail.Count; i++)
        {
          // Reversing the previous exit gives the side this tile is entered from, and the tile's
          // trail from there gives its exit. from is looked up before DeleteTrail removes that
          // trail.
          dir = Model.GetReverseDirection(dir);
          dir = trailData.Trail[i].TrailWhereToGoFrom(dir);
          deletedTrailData[i + 1] = new DeletedTrailData();
          deletedTrailData[i + 1].name = trailData.Trail[i].Name;
          deletedTrailData[i + 1].from = trailData.Trail[i].TrailWhereToGoFrom(dir);
          deletedTrailData[i + 1].to = dir;
          // Tile entries take ColorSource2's color, which equals ColorSource1's here.
          deletedTrailData[i + 1].color = trailData.ColorSource2.Color;
          trailData.Trail[i].DeleteTrail(dir);
          EventController.Instance.Dispatch(GameEventType.TrailDeleted, trailData.Trail[i].Name, deletedTrailData[i + 1]);
        }
        deletedTrailData[trailData.Trail.Count + 1] = new DeletedTrailData();
        deletedTrailData[trailData.Trail.Count + 1].name = trailData.ColorSource2.Name;
        deletedTrailData[trailData.Trail.Count + 1].from = Model.GetReverseDirection(dir);
        deletedTrailData[trailData.Trail.Count + 1].to = dir;
        deletedTrailData[trailData.Trail.Count + 1].color = trailData.ColorSource2.Color;
        trailData.ColorSource2.Randomize();
        EventController.Instance.Dispatch(GameEventType.TrailCompleted, deletedTrailData);
      }
    }
  }

  /// <summary>
  /// カラーソースを再設定し、置かれたブロックを全て削除する処理
  /// </summary>
  public void Restart()
  {
    foreach (ColorSource source in colorSourcesUp)
    {
      source.Randomize();
    }
    foreach (ColorSource source in colorSourcesDown)
    {
      source.Randomize();
    }
    foreach (ColorSource source in colorSourcesLeft)
    {
      source.Randomize();
    }
    foreach (ColorSource source in colorSourcesRight)
    {
      source.Randomize();
    }

    for (int x = 0; x < Model.CellSize; x++)
    {
      for (int y = 0; y < Model.CellSize; y++)
      {
        if (tiles[x, y].HasBlock())
        {
          tiles[x, y].DeleteBlock();
        }
      }
    }
    return;
  }

  public void Refresh()
  {
    for (int i = 0; i < Model.CellSize; i++)
    {
      for (int j = 0; j < Model.CellSize; j++)
      {
        tiles[i, j].Refresh();
      }
      colorSourcesLeft[i].Refresh();
      colorSourcesRight[i].Refresh();
      colorSourcesUp[i].Refresh();
      colorSourcesDown[i].Refresh();
    }
  }
}

/// <summary>
/// Result of tracing one trail from a new block: where and from which side the walk started, the
/// tiles passed and the sources reached at each end. It also holds flags for a loop, a pass through
/// the start tile's other trail, connection to an edge, and erasure.
/// </summary>
public class TrailData
{
  public TrailData(int x, int y, Model.TrailDirection direction)
  {
    StartX = x;
    StartY = y;
    StartDir = direction;
    IsContainBothTrailOnStart = false;
    IsLoop = false;
    IsConnected = false;
    IsCompleted = false;
    Trail = new List<Tile>();
  }

  public int StartX { get; set; }
  public int StartY { get; set; }
  public Model.TrailDirection StartDir { get; set; }
  public bool IsContainBothTrailOnStart { get; set; }
  public bool IsLoop { get; set; }
  public bool IsConnected { get; set; }
  public bool IsCompleted { get; set; }
  public List<Tile> Trail { get; set; }
  public ColorSource ColorSource1 { get; set; }
  public ColorSource ColorSource2 { get; set; }
}
