/*
 * Scene component holding an editable list of Vector3 points, empty by default.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouteInScene : MonoBehaviour
{
	public List<Vector3> points = new List<Vector3>();
}
