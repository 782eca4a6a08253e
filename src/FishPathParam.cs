/*
 * Builds a randomised swim path from an iTweenPath: it picks forward or reversed node order,
 * shifts the whole path so its first node lands at a random point inside the matching BoxCollider
 * area, and flattens every node to the requested height.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishPathParam : MonoBehaviour
{
    public iTweenPath itweenPath;

    public BoxCollider range;

    public BoxCollider revertRange;

	public bool isPermitRevert = true;
    
	public Vector3[] GetPath(float y)
    {
        Vector3[] paths;
        BoxCollider range;
        // Random.Range with ints excludes the upper bound, so this is a 50/50 choice between 0 and
        // 1.
        bool toRevert = Random.Range(0, 2) > 0;
		
		if(!isPermitRevert)
		{
			toRevert = false;
		}
			
        if (!toRevert)
        {
            range = this.range;
            paths = this.itweenPath.nodes.ToArray();
        }
        else
        {
            range = this.revertRange;
            // GetRange copies the list, so reversing it leaves the path's own node list untouched.
            List<Vector3> copyNodes = this.itweenPath.nodes.GetRange(0, this.itweenPath.nodes.Count);
            copyNodes.Reverse();
            paths = copyNodes.ToArray();
        }

        Vector3 newPos = judgePosition(range);
        // Example: first node (5,3,0) and start point (2,0,1) give offset (-3,-3,1), moving node
        // (8,3,4) to (5,0,5) before its y is overwritten.
        Vector3 newPosDir = newPos - paths[0];

        for (int i = 0; i < paths.Length; ++i)
        {
            paths[i] = paths[i] + newPosDir;
            Vector3 vec = paths[i];
            vec.y = y;
            paths[i] = vec;
        }

        return paths;
    }

    private Vector3 judgePosition(BoxCollider curRange)
    {
        Vector3 newPos = curRange.center + curRange.transform.position;
        newPos.x += Random.Range(-curRange.size.x / 2, curRange.size.x / 2);
        newPos.z += Random.Range(-curRange.size.z / 2, curRange.size.z / 2);
        newPos.y = 0;
        return newPos;
    }
}
