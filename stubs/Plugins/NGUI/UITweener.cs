// Stand-in for the NGUI plug-in: the base of NGUI's tween components; the game only switches them on and off.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
}
