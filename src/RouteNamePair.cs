/*
 * Serializable holder of a defend route path and an attack route path.
 */
using UnityEngine;

[System.Serializable]
public class RouteNamePair
{
    public string defendRoutePath_ = null;
    public string attackRoutePath_ = null;
}
