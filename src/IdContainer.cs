/*
 * A component that lets a GameObject carry one integer id.
 */
using UnityEngine;

public class IdContainer : MonoBehaviour
{
	public int id;
}
