/*
 * Holds shared static lookup tables: a symmetric 4x4 table with zeros on its diagonal, Z rotations
 * for four directions, and orderings of three indices.
 */
using UnityEngine;

public class DirMatrix
{
    public static int[,] navMetrix = new int[4,4] {
        {0, 1, 3, 2}, 
        {1, 0, 2, 3},
        {2, 3, 0, 1},
        {3, 2, 1, 0} };

    /// <summary>
    /// Z rotation in degrees for each direction index from 0 to 3.
    /// </summary>
    public static Vector3[] rotMap = new Vector3[4] {
        new Vector3(0.0f, 0.0f, 0.0f),
        new Vector3(0.0f, 0.0f, 180.0f),
        new Vector3 (0.0f, 0.0f, -90.0f), 
        new Vector3(0.0f, 0.0f, 90.0f)
        };

    /// <summary>
    /// All six orderings of 0, 1 and 2, one per row.
    /// </summary>
    public static int[,] combinations = new int[6, 3] {
        { 1, 2, 0 }, 
        { 1, 0, 2 }, 
        { 2, 1, 0 }, 
        { 2, 0, 1 },
        { 0, 1, 2 }, 
        {0, 2, 1 } };

    /// <summary>
    /// Each row is an ordering of 0, 1 and 2.
    /// </summary>
    public static int[,] wildcard1Pos = new int[3,3] {
        { 0, 1, 2 }, 
        {1, 0, 2 },
        {1, 2, 0 }};

    public static int[,] wildcard2Pos = new int[3, 3] {
        { 0, 1, 2 },
        {0, 2, 1 },
        {2, 0, 1 }};
}
