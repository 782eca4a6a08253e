/*
 * Holds prefab references assigned in the Inspector and passed to MazeMapBuilder.NewMap.
 */
using UnityEngine;

public class MazePrefabs : MonoBehaviour
{
    public GameObject preWall;
    public GameObject prePlayer;
    public GameObject preEnd;
    public GameObject preBox;
    public GameObject preNav;
    public GameObject preDecal;
}
