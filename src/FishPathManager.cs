/*
 * Returns a uniformly random entry from the inspector-assigned path array, which must be
 * non-empty.
 */
using UnityEngine;


public class FishPathManager : MonoBehaviour
{

    public FishPathParam[] fishPathParams;

    public FishPathParam GetPath()
    {
        FishPathParam param = fishPathParams[Random.Range(0, fishPathParams.Length)];
		return param;
    }
}
