using UnityEngine;

public class BattleRoleController : MonoBehaviour {

	private Animation anim;

	private string[] animNameList;

	/// <summary>
	/// The Animation is looked up in Awake, so it is ready before any Start runs.
	/// </summary>
	private void Awake(){
		anim = GetComponent<Animation>();
	}

	// Use this for initialization
	void Start () {
	
		}
	
	// Update is called once per frame
	void Update () {
	
		}
}
