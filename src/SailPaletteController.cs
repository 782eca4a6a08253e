/*
 * Finds a color container by id and falls back to the first entry when none matches; an empty
 * colorIds array throws.
 */
using UnityEngine;

public class SailPaletteController : MonoBehaviour {

	public IdContainer[] colorIds;

	public IdContainer GetColorContainer(int id){
		foreach(IdContainer con in colorIds){
			if(con.id == id){
				return con;
			}
		}
		return colorIds[0];
	}
	
}
