using UnityEngine;
using System.Collections;

public class UVYMover : MonoBehaviour
{
	public float uvOffsetSpeed;
	public Vector2 range;
	public float startPos;

	float curY_;
	Material mat_;
	bool isAnim_;
	
	// Use this for initialization
	void Start ()
	{
		// Reading renderer.material gives this renderer its own material instance, so offsets
		// don't touch objects sharing it; OnDestroy destroys it.
		mat_ = renderer.material;
		renderer.material = mat_;
		curY_ = startPos;
		mat_.mainTextureOffset = new Vector2( 0, curY_ );
	}

	public void DoAnim()
	{
		isAnim_ = true;
		curY_ = startPos;
		mat_.mainTextureOffset = new Vector2( 0, curY_ );
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!isAnim_)
			return;
		// The animation stops once the offset leaves range. With range (0,1), startPos 0 and speed
		// 0.5, it runs about two seconds. A startPos outside range stops it on the first frame.
		if(IsOver())
		{
			isAnim_ = false;
			return;
		}
		
		curY_ += Time.deltaTime * uvOffsetSpeed;
		mat_.mainTextureOffset = new Vector2( 0, curY_ );
	}

	IEnumerator delayTestDoAnim()
	{
		yield return 5; 
		DoAnim();
	}

	public bool IsFinish()
	{
		return !isAnim_;
	}
	
	void OnDestroy()
	{
		Object.Destroy(mat_);
	}

	bool IsOver()
	{
		if(curY_ < range.x ||
		   curY_ > range.y)
			return true;
		return false;
	}
}
