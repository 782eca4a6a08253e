using UnityEngine;

public class TableAdjust : MonoBehaviour
{
	public UITable table;

	// lays the table out again after its contents changed size
	public void Reposition()
	{
		if (table == null)
		{
			table = GetComponent<UITable>();
		}
		table.Reposition();
	}
}
