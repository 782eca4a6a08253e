using UnityEngine;

/// <summary>
/// Static class that holds several generic functions that can be used throughout NGUI.
/// </summary>

public static class TWTools
{
	/// <summary>
/// Activate or deactivate the target game object.
/// </summary>

static public void SetActiveSelf (GameObject go, bool state)
{
		go.SetActive(state);
}

/// <summary>
	/// Recursive activation method.
	/// </summary>
	
	static void Activate (Transform t)
{
	SetActiveSelf(t.gameObject, true);
	// If any child is already active, only this object is switched on; otherwise every child is
	// activated recursively.
	for (int i = 0, imax = t.GetChildCount(); i < imax; ++i)
	{
		Transform child = t.GetChild(i);
		if (child.gameObject.activeSelf) return;
	}
	for (int i = 0, imax = t.GetChildCount(); i < imax; ++i)
	{
		Transform child = t.GetChild(i);
		Activate(child);
	}
}

	/// <summary>
	/// Recursive deactivation method.
	/// </summary>

	static void Deactivate (Transform t)
	{
		// Only this object is switched off; its children keep their own active flags.
		SetActiveSelf(t.gameObject, false);
	}
	
	/// <summary>
	/// Activate or deactivate the specified game object.
	/// </summary>
	
	static public void SetActive (GameObject go, bool state)
	{
		
		if (state)
		{
			Activate(go.transform);
		}
		else
		{
			Deactivate(go.transform);
		}
	}
	
	/// <summary>
	/// Add a child game object to the parent.
	/// </summary>
	
	static public GameObject AddChild (GameObject parent)
{
	GameObject go = new GameObject();
	
	// Resets the local transform so the child sits at the parent's origin on its layer; a null
	// parent leaves it at scene root.
	if (parent != null)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}
	return go;
}

/// <summary>
/// Add a child game object to the parent and attach the specified script to it.
/// </summary>

static public GameObject AddChild (GameObject parent, GameObject prefab)
{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		
		if (go != null && parent != null)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}
	return go;
}

	/// <summary>
	/// Destroy the specified object, immediately if in edit mode.
	/// </summary>

	static public void Destroy (Object obj)
	{
		if (obj != null)
		{
			// Edit mode does not allow Destroy, so the object is removed at once.
			if (Application.isPlaying)
			{
				Object.Destroy(obj);
			}
			else
			{
				Object.DestroyImmediate(obj);
			}
		}
	}

	/// <summary>
	/// Destroy the specified object immediately, unless not in the editor, in which case the regular Destroy is used instead.
	/// </summary>

	static public void DestroyImmediate (Object obj)
	{
		if (obj != null)
		{
			// Builds fall back to Destroy, which waits until the frame ends.
			if (Application.isEditor)
			{
				Object.DestroyImmediate(obj);
			}
			else
			{
				Object.Destroy(obj);
			}
		}
	}
}
