/*
 * Holds public camera tuning fields and a target Transform, and caches the component's own
 * Transform in Awake.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class BattleCamera : MonoBehaviour
{
    public float cameraHight;
    public float cameraDistance;
    Transform cameraTran;

    /// <summary>
    /// 戦闘キャラのTransform
    /// </summary>
    public Transform target;
    public float cameraUp;

    void Awake()
    {
        cameraTran = transform;
    }
}
