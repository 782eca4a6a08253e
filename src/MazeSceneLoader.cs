/*
 * Shows a loading screen while switching scenes: a hero model plays a random looping clip, the
 * target scene loads, and then the hero and the loader are destroyed. DontDestroyOnLoad keeps the
 * loader alive through the scene change so its coroutine can finish.
 */
using UnityEngine;
using System.Collections;

public class MazeSceneLoader : MonoBehaviour 
{
    public bool loadAsync = true;
    public GameObject hero;
    public UILabel tip;
    public UISlider slider;
    public string sceneName = "MazePlay";

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);

        Run(sceneName);
    }

	/// <summary>
	/// 转入场景
	/// </summary>
	/// <param name="sceneName"> 场景名 </param>
	void Run(string sceneName)
    {
		// Only a non-empty name replaces the default scene.
		if (!string.IsNullOrEmpty(sceneName) && sceneName != this.sceneName)
        {
			this.sceneName = sceneName;
		}

		StartCoroutine (Exec ());
	}

	IEnumerator Exec()
	{
        Prepare ();

        // Waits one frame before loading starts.
        yield return 1;

        var loadLevel = DoLoadLevel ();
		// Passes on each yielded value so Unity waits on the async operation; a synchronous load
		// yields null, which waits one frame.
		while (loadLevel.MoveNext ()) 
        {
			yield return loadLevel.Current;
		}

        Finish();

        yield return 1;

        Destroy(this.gameObject);
	}
	
    protected void Prepare()
    {
		var anim = hero.GetComponentInChildren<Animation> ();
		int cnt = anim.GetClipCount ();
		// The int overload of Random.Range leaves out the upper bound, so rnd is a valid clip
		// index; with no clips the loop never runs and no clip plays.
		int rnd = Random.Range (0, cnt);
		int ix = 0;
        string key = string.Empty;
		foreach (AnimationState item in anim) 
        {
			if (ix++ == rnd) 
            {
				key = item.name;
			}
		}
		if (!string.IsNullOrEmpty (key)) 
        {
			anim [key].wrapMode = WrapMode.Loop;
			anim.Play (key);
		}

		slider.sliderValue = 0f;
		Resources.UnloadUnusedAssets ();
	}

    protected void Finish()
    {
        Destroy(hero);
		slider.sliderValue = 1f;		
	}

	protected virtual IEnumerator DoLoadLevel () 
    {
	    yield return LoadLevel ();
	}

	/// <summary>
	/// In async mode, returns the AsyncOperation that Exec waits on.
	/// </summary>
	protected virtual YieldInstruction LoadLevel () 
    {
	    if (loadAsync) 
        {
	        return Application.LoadLevelAsync (sceneName);
	    } 
        else 
        {
	        Application.LoadLevel (sceneName);

	        return null;
	    }
	}
}
