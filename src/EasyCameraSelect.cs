/*
 * On touch start, casts a ray from this object's camera through the touch point and sends
 * OnClickSelect to every hit object tagged tag_, not just the nearest.
 */
using UnityEngine;

public class EasyCameraSelect : MonoBehaviour {

	public string tag_;
	
	public void OnTouchBegan(TouchInfo touchInfo)
	{
		Ray ray = camera.ScreenPointToRay (touchInfo.pos);		
		RaycastHit[] infos = Physics.RaycastAll (ray, float.PositiveInfinity);
		
		foreach(RaycastHit info in infos)
		{
			GameObject obj = info.transform.gameObject;
			if(obj != null && obj.CompareTag (tag_)) 
			{
				obj.SendMessage("OnClickSelect", touchInfo ,SendMessageOptions.DontRequireReceiver );
			}
		}		
	}
}
