/*
 * A component that only holds a public array of game objects.
 */
using UnityEngine;

public class ObjectContainer : MonoBehaviour
{
	public GameObject[] gameObjs;
}
