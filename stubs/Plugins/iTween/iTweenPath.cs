// Stand-in for the iTween plug-in: a path of nodes laid out in the editor.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>();
}
