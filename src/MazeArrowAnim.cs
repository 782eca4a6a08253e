/*
 * Moves an arrow back and forth along its own forward direction, measured in the parent's space,
 * from its start position out to 0.5 units.
 */
using UnityEngine;

public class MazeArrowAnim : MonoBehaviour
{
	private Vector3 startPos;
	private float length = 0.5f;
	
	private void Awake()
	{
		startPos = transform.localPosition;	
	}
	
	private void Update()
	{
		// PingPong on elapsed time gives a distance that rises from 0 to length and falls back,
		// repeating.
		transform.localPosition = startPos + transform.parent.InverseTransformDirection(transform.forward) * Mathf.PingPong(Time.time, length);
	}
}
