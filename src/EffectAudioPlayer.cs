/*
 * Keeps an AudioSource muted until an optional delay has passed, and while the session's sound
 * setting is off. A VarDetect is built from DetectSound and CheckAndClose and is updated every
 * frame. CheckAndClose unmutes only when sound is on and isStart is set.
 */
using UnityEngine;
using System.Collections;

public class EffectAudioPlayer : MonoBehaviour {

	public float delayTime  = 0f;
	private  bool isStart = false;
	
	private VarDetect varDetect;

	void Awake()
	{
		varDetect = new VarDetect(new SystemDelegate.VoidBoolDelegate(DetectSound)
                                  , new SystemDelegate.BoolDelegate(CheckAndClose));
		varDetect.Update();
	}
	
	// Update is called once per frame
	void Update () 
	{
		varDetect.Update();
	}

	private void CheckAndClose( bool state )
	{
		audio.mute = (!state || !isStart);
	}

	private bool DetectSound()
	{
		return SessionManager.GetInstance().IsSoundOn();
	}

	void Start () 
	{
		// A zero or negative delay unmutes at once.
		if( delayTime <= 0f )
		{
			PlayImpl();
			return;
		}
		
		// Stays muted for the whole delay, whatever the sound setting is.
		audio.mute = true;
		StartCoroutine(WaitToPlay());
	}
	
	public IEnumerator WaitToPlay()
	{
		yield return new WaitForSeconds(delayTime);
		PlayImpl();
	}
	
	/// <summary>
	/// Only changes mute and never starts playback. Once it has run, CheckAndClose follows the
	/// sound setting.
	/// </summary>
	public void PlayImpl()
	{
		isStart = true;
		if (SessionManager.GetInstance().IsSoundOn())
		{
			audio.mute = false;
		}
	}
}
