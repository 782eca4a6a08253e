/*
 * Singleton holding the inspector-set sail mesh and logo color palettes; an invalid id falls back
 * to the first entry.
 */
using UnityEngine;

public class SailColorFactory : MonoBehaviour {

	static SailColorFactory instance_ = null;
	
	public Color[] meshColors;
	public Color[] logoColors;
	
	void Awake()
	{
		if(instance_)
		{
			Debug.LogError("Constructor twice!!!");
		}
		
		instance_ = this;
	}
	
	public static SailColorFactory GetInstance()
	{
		return instance_;
	}
	
	public Color GetLogoColor(int id)
	{
		// Out-of-range ids, for example -1 or Length, return index 0.
		if(id < 0 || id >= logoColors.Length)
		{
			return logoColors[0];
		}
		return logoColors[id];
	}
	
	public Color GetMeshColor(int id)
	{
		if(id < 0 || id >= meshColors.Length)
		{
			return meshColors[0];
		}
		return meshColors[id];
	}
}
