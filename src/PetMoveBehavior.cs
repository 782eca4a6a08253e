using UnityEngine;

/// <summary>
/// The three animation name fields are set in the inspector and nothing here reads them.
/// </summary>
public class PetMoveBehavior : MonoBehaviour {
    public string befAninName;
    public string midAnimName;
    public string aftAninName;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
