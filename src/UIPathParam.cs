/*
 * Describes a path template for the treasure animation: a list of node transforms and two box
 * areas from which a start point is drawn. GetPath returns the nodes in forward order, or in
 * reversed order when that is permitted. The nodes are shifted so the first returned point lands
 * at a random spot in the matching box, and every z is set to the given value.
 */
using UnityEngine;

public class UIPathParam : MonoBehaviour
{
    public Transform[] pathNodes;
    public BoxCollider range;
    public BoxCollider revertRange;
    public bool isPermitRevert = true;

    public static UIPathParam Create(UIPathParam prePathParam, Transform parent)
    {
        GameObject go = HTUtility.BuildPrefab(prePathParam.gameObject, parent);
        UIPathParam pathParams = go.GetComponent<UIPathParam>();
        return pathParams;
    }

    public Vector3[] GetPath(float z)
    {
        Vector3[] paths = new Vector3[pathNodes.Length];
        // The integer Range excludes 2, so this draws 0 or 1 and reverses half the time.
        bool isRevert = Random.Range(0, 2) > 0;
        if(!isPermitRevert)
        {
            isRevert = false;
        }

        BoxCollider curRange;
        if(!isRevert)
        {
            curRange = range;
        }
        else
        {
            curRange = revertRange;
        }

        Vector3 positon = judgePosition(curRange);
        // The offset moves the first node in travel order onto the random point. For example,
        // nodes at (0,0), (2,1) and (4,0) going forward with a random point of (1,1) give an
        // offset of (1,1) and a path of (1,1), (3,2), (5,1).
        Vector3 offset = positon - pathNodes[isRevert ? pathNodes.Length - 1 : 0].position;
        for (int i = 0; i < pathNodes.Length; ++i)
        {
            int j = isRevert ? (pathNodes.Length - i - 1) : i;
            paths[i] = pathNodes[j].position + offset;
            paths[i].z = z;
            Debug.Log("path is " + paths[i]);
        }

        return paths;
    }

    /// <summary>
    /// Picks a random point within the box's x and y size around its center plus its transform's
    /// world position. z is set to zero, and GetPath then replaces it with the z it was given.
    /// </summary>
    private Vector3 judgePosition(BoxCollider curRange)
    {
        BoxCollider boxCollider = curRange;
        Vector3 boxOrigin = boxCollider.center;
        boxOrigin += boxCollider.transform.position;
        boxOrigin.x += Random.Range(-boxCollider.size.x / 2.0f, boxCollider.size.x / 2.0f);
        boxOrigin.y += Random.Range(-boxCollider.size.y / 2.0f, boxCollider.size.y / 2.0f);
        boxOrigin.z = 0.0f;

        return boxOrigin;
    }
}
