/*
 * Sets up the maze scene on Awake. It registers itself as the static Instance, builds the map
 * through MazeMapBuilder.NewMap, adds MazePlayer to the spawned player object and clears the pass,
 * game-over and paused flags. It then links the MazeDocSaver on the same GameObject to that
 * player.
 */
using UnityEngine;

public class MazeSceneBuilder : MonoBehaviour
{
    public static MazeSceneBuilder Instance
    {
        get { return instance; }
    }

    private static MazeSceneBuilder instance;

    public MazePrefabs prefabs;
    public MazeMapInfo mapInfo;
    public MazePlayer playerNode;
    public MazeDocSaver saver;

	// Use this for initialization
	void Awake () {

        instance = this;

        mapInfo = MazeMapBuilder.NewMap(this.gameObject, prefabs, 1);

        // MazePlayer's Awake reads MazeManager's doc and config, so those must be ready before
        // this scene loads.
        playerNode = mapInfo.GetPlayer().AddComponent<MazePlayer>();

        MazeManager.Instance.IsPass = false;
        MazeManager.Instance.IsGameOver = false;
        MazeManager.Instance.IsGamePaused = false;

        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            playerNode.gameObject.transform.position = MazeManager.Instance.Doc.CurPos;
        }
        
        // Expects a MazeDocSaver on this same GameObject.
        saver = this.gameObject.GetComponent<MazeDocSaver>();
        saver.player = playerNode;
	}
	
	void Start ()
    {
	}
}
