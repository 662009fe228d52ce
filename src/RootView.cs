/*
 * Initializes the model, then collects the color sources on all four edges and the grid of tiles,
 * each array sized by Model.CellSize. It then dispatches GameStart. Save and Load only dispatch
 * GameSave and GameLoad for listeners to handle.
 */
using UnityEngine;

public class RootView : MonoBehaviour {

    /// <summary>
    /// Block prefabs that TileView instantiates under a tile, chosen by block type.
    /// </summary>
    public GameObject blockUpToDown;
    public GameObject blockUpToLeft;
    public GameObject blockUpToRight;
    
    private GameObject[] colorSourceUps = new GameObject[Model.CellSize];
    private GameObject[] colorSourceDowns = new GameObject[Model.CellSize];
    private GameObject[] colorSourceLefts = new GameObject[Model.CellSize];
    private GameObject[] colorSourceRights = new GameObject[Model.CellSize];
    private GameObject[,] tiles = new GameObject[Model.CellSize, Model.CellSize];

    void Start () {
        // The model is initialized before GameStart is dispatched, so listeners run against an
        // initialized model.
        Model.Instance.Initialize();
        for (int i = 0; i < Model.CellSize; i++) {
            // Children must be named with the index appended, such as
            // ColorSourcesUp/ColorSourceUp0. A missing child makes Find return null, and
            // .gameObject then throws.
            colorSourceUps[i] = transform.Find ("ColorSourcesUp/ColorSourceUp" + i).gameObject;
            colorSourceDowns[i] = transform.Find ("ColorSourcesDown/ColorSourceDown" + i).gameObject;
            colorSourceLefts[i] = transform.Find ("ColorSourcesLeft/ColorSourceLeft" + i).gameObject;
            colorSourceRights[i] = transform.Find ("ColorSourcesRight/ColorSourceRight" + i).gameObject;
        }
        for (int i = 0; i < Model.CellSize; i++) {
            for (int j = 0; j < Model.CellSize; j++) {
                // The path is row then column. For example, i=2 and j=3 looks up Tiles/Tile2x3.
                tiles[i, j] = transform.Find ("Tiles/Tile" + i + "x" + j).gameObject;
            }
        }
        EventController.Instance.Dispatch(
            GameEventType.GameStart, null
        );
    }

    public void Save() {
        EventController.Instance.Dispatch(
            GameEventType.GameSave, null
        );
    }

    public void Load() {
        EventController.Instance.Dispatch(
            GameEventType.GameLoad, null
        );
    }

}
