using UnityEngine;
using System.Collections;
using Holoville.HOTween;


public class PublicListController : MonoBehaviour {

	public Transform noticeTrans;
	public Transform destPointTrans;
	
	// Use this for initialization
	public void Start () {
		StartCoroutine(LazyStep());
	}
	
	public IEnumerator LazyStep()
	{
		// Any non-null yield waits only one frame, not six seconds.
		yield return 6;
		HOTween.To(noticeTrans, 0.5f, new TweenParms().Prop("position", destPointTrans.position)).Play();
	}

	// Update is called once per frame
	public void Update () {
	
	}
}
