/*
 * A list entry that hands itself to one callback when its button is pressed, and can remove its
 * own object.
 */
using UnityEngine;

public class ListItemController : MonoBehaviour
{
	public delegate void ListDelegate(ListItemController item);

	protected ListDelegate callback_;

	public void SetCallback(ListDelegate callback)
	{
		callback_ = callback;
	}

	public virtual void OnButtonDown(GameObject sender)
	{
		if (callback_ == null)
		{
			return;
		}

		callback_(this);
	}

	public virtual void End()
	{
		// Unparenting takes the item out of its parent right away, since Destroy only finishes at
		// frame end.
		transform.parent = null;
		Destroy(gameObject);
	}
}
