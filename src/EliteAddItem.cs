/*
 * Instantiates the given prefab under a parent and returns its EliteAddItem component, with no
 * further setup.
 */
using UnityEngine;

public class EliteAddItem : ListItemController
{
    public static EliteAddItem Create(GameObject preAddPlayerItem, Transform parent)
    {
        GameObject go = HTUtility.BuildPrefab(preAddPlayerItem, parent);
        EliteAddItem script = go.GetComponent<EliteAddItem>();
        return script;
    }
}
