// Stand-in for the NGUI plug-in: one batch a panel draws. Nothing is drawn here, so panels hold none.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public int depth;
    public Material material;
}
