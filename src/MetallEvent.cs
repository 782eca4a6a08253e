/*
 * Holds event name strings; each value equals its own field name.
 */
using UnityEngine;

public class MetallEvent
{
	public static string Element_DragItem_Finish = "Element_DragItem_Finish";
	public static string Element_Item_Selected = "Element_Item_Selected";
}
