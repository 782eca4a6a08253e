/*
 * Holds four inspector arrays of nodes and lines in nor and pas forms; each getter returns the
 * element at the index, and an index outside the array throws IndexOutOfRangeException.
 */
using UnityEngine;

public class SignMapNodes : MonoBehaviour
{
	public GameObject[] norNodes;
	public GameObject[] pasNodes;
	public GameObject[] norLines;
	public GameObject[] pasLines;

	public GameObject GetNorNode(int index)
	{
		return norNodes[index];
	}

	public GameObject GetPasNode(int index)
	{
		return pasNodes[index];
	}

	public GameObject GetNorLine(int index)
	{
		return norLines[index];
	}

	public GameObject GetPasLine(int index)
	{
		return pasLines[index];
	}
}
