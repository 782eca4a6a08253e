/*
 * A component that only stores one link string for other code to read.
 */
using UnityEngine;

public class NGUILinkText : MonoBehaviour
{
	public string linkText;
}
