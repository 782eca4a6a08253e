using UnityEngine;

/// <summary>
/// Holds grid size and direction settings for the inspector only. Awake, Start and Update are
/// empty, so nothing is computed from them.
/// </summary>
public class BattleSceneGenerator : MonoBehaviour {

    /// <summary>
    /// The battle camera.
    /// </summary>
    public Camera battleCamera;

    /// <summary>
    /// The forward.
    /// </summary>
    public Vector3 forward;

    /// <summary>
    /// The back.
    /// </summary>
    public Vector3 back;

    /// <summary>
    /// The right.
    /// </summary>
    public Vector3 right;

    /// <summary>
    /// The left.
    /// </summary>
    public Vector3 left;

    /// <summary>
    /// The grid position.
    /// </summary>
    public Vector3 GridPos;

    /// <summary>
    /// The width of the grid.
    /// </summary>
    public float GridWidth;
    /// <summary>
    /// The height of the grid.
    /// </summary>
    public float GridHeight;

    /// <summary>
    /// The grid row.
    /// </summary>
    public int GridRow;

    /// <summary>
    /// The grid colum.
    /// </summary>
    public int GridColum;

    void Awake () {}

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start () {}

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update () {}
}
