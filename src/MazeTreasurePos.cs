/*
 * Holds a chest's grid cell, which MazeTreasure compares and saves.
 */
using UnityEngine;

public class MazeTreasurePos : MonoBehaviour 
{
    public int x { get; set; }
    public int y { get; set; }
}
