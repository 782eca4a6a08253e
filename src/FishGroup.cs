/*
 * Moves a spawned fish group along one path. StartSwim picks the path, puts the group at the
 * path's first point and starts one iTween per child; each child follows the path shifted by its
 * own horizontal offset. When a child's tween completes it calls OnComplete on the group, which
 * destroys the whole group. GetZSize gives the depth step the spawner uses between groups.
 */
using UnityEngine;
using System.Collections;

public class FishGroup : MonoBehaviour {
	public int id;
	public FishPathParam[] specialPaths;	
	public float moveTime = 15f;
	public float lookTime = 0.2f;
	virtual public void StartSwim(FishPathParam pathParam, float depth, float sceneSpeedRate) {
		FishPathParam usePath = pathParam;
		if (specialPaths != null) {
			// With two special paths the array holds three entries, and each one, including the
			// passed path, is chosen with chance 1/3.
			FishPathParam[] paths = new FishPathParam[1 + specialPaths.Length];
			System.Array.Copy(specialPaths, paths, specialPaths.Length);
			paths[specialPaths.Length] = pathParam;
			usePath = paths[Random.Range(0, paths.Length)];
		}
		Vector3[] path = usePath.GetPath(depth);

		this.transform.position = path[0]; 
		foreach (Transform child in this.transform) {
			Vector3 [] childPath = GetChildPath(path, child);
			Hashtable arg = iTween.Hash("path", childPath, "time", moveTime * sceneSpeedRate, "orienttopath", 
			                            true, "lookTime", lookTime, "easetype", "linear", "oncomplete", "OnComplete", 
			                            "oncompletetarget", gameObject);
			iTween.MoveTo(child.gameObject, arg);
		}
		 
		BoxCollider[] boundCollider = transform.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider collider in boundCollider) {
			if (collider.transform == transform) {
				continue;
			}
			// Sets each child collider's centre y to the height of the world origin in that
			// child's local space and keeps its x and z; the root collider is skipped.
			Vector3 posChild = collider.transform.InverseTransformPoint(0, 0, 0);
			Vector3 noffset = collider.center;
			noffset.y = posChild.y;
			collider.center = noffset;
		}
	}
	public Vector3[] GetChildPath(Vector3 [] path, Transform childTrans) {
		Vector3 childOffset = childTrans.localPosition;
		childOffset.y = 0;
		Vector3[] childPath = new Vector3[path.Length];
		// Example: path point (10, 5, 0) and child local position (2, 3, 1) give offset (2, 0, 1)
		// and child point (12, 5, 1).
		for (int i = 0; i != path.Length; ++i) {
			childPath[i] = path[i] + childOffset;
		}
		return childPath;
	}
	public void OnComplete() {
		Destroy(gameObject);
	}
	public float GetZSize() {
		BoxCollider box = collider as BoxCollider;
		return box.size.y;
	}
	virtual public int GetEmergeRate() {
		return 1;
	}
}
