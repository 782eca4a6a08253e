/*
 * Writes the maze save after every player step, and whenever SaveOnce is called from elsewhere, by
 * copying the clock, position, facing, ids, treasures and rewards into MazeManager's doc before
 * Save. Any pass event, whatever its result, clears the save file. Instance is set in Awake, and
 * player and controller must be assigned before Start runs.
 */
using UnityEngine;

/// <summary>
/// 操作迷宫存档
/// </summary>
public class MazeDocSaver : MonoBehaviour
{

    public MazePlayer player { get; set; }
    public MazeControlPanel controller;

    public static MazeDocSaver Instance { get; set; }

    public void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        player.OnNextMoveEventHandler += delegate ()
        {
            SaveOnce();
        };

        player.OnPassEventHandler += delegate (bool ok)
        {
            MazeManager.Instance.Doc.Empty();
        };
    }

    public void SaveOnce()
    {
        MazeManager.Instance.Doc.CurTime = controller.TimeTick;
        MazeManager.Instance.Doc.CurPos = player.curPosIndex;
        MazeManager.Instance.Doc.CurForward = player.gameObject.transform.forward;
        MazeManager.Instance.Doc.CurMazeID = MazeManager.Instance.CurMazeID;
        MazeManager.Instance.Doc.CurSailorID = MazeManager.Instance.CurSailorID;
        MazeManager.Instance.Doc.TreasureIds = MazeManager.Instance.TreasureIds;

        MazeManager.Instance.Doc.CurCoin = controller.curAddCoin;
        MazeManager.Instance.Doc.CurExp = controller.curAddExp;
        MazeManager.Instance.Doc.CurMat = controller.curAddMat;

        MazeManager.Instance.Doc.TreasurePoses = MazeManager.Instance.usedPos;
        MazeManager.Instance.Doc.Save();
    }
}
