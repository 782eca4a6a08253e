/*
 * A cannon shot that flies straight and spawns a net when it touches a fish. Create instantiates
 * the bullet prefab, and Init reads the cannon config, places the bullet under the tool holder at
 * the cannon's position and z rotation, and moves it one unit further along local z. Update then
 * moves it along its up axis at the configured speed each frame.
 */
using UnityEngine;

public class FishBullet : MonoBehaviour 
{
	public GameObject preFishNet;
	
	private FishCannonConfig fishCannonConfig_;
	private GameObject cannonObj_;


	public static FishBullet Create( GameObject preFishCannon, GameObject cannonObj )
	{
		GameObject go = Instantiate( preFishCannon ) as GameObject;
		FishBullet component = go.GetComponent<FishBullet>();
		component.Init( cannonObj );

		return component;
	}

	private void Init( GameObject cannonObj )
	{
		cannonObj_ = cannonObj;

		fishCannonConfig_ = FishManager.GetInstance().GetFishCannonConfig();

		Vector3 scale = transform.localScale;
		// The local scale is saved and restored around the reparenting so the bullet keeps its
		// prefab scale.
		transform.parent = FishManager.GetInstance().GetToolHolder() ;
		transform.localScale = scale;
		transform.position = cannonObj.transform.position;
		transform.localEulerAngles =  new Vector3( 0, 0, cannonObj.transform.localEulerAngles.z );

		Vector3 pos = transform.localPosition;
		pos.z += 1;
		transform.localPosition = pos;
	}

	// Use this for initialization  
	public void Start () 
	{	

	}
	


	// Update is called once per frame
	public void Update () 
	{
		transform.position += Time.deltaTime * fishCannonConfig_.bulletSpeed_ * transform.up;
	}

	public void OnTriggerEnter( Collider collision )
	{
		// A hit counts when the collider or its direct parent is tagged "fish"; the bullet then
		// creates a net and destroys itself.
		if( collision.gameObject.CompareTag( "fish" ) || ( collision.transform.parent != null && collision.transform.parent.gameObject.CompareTag( "fish" ) ) )
		{
			FishNet net = FishNet.Create( preFishNet, this );
			Destroy( gameObject );
		}
	}
}
