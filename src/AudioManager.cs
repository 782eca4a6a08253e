/*
 * Plays background music and one-shot sounds, using track lists read from the AudioSetting JSON at
 * Awake. Awake keeps the object across scene loads and stores it as the instance that GetInstance
 * returns. Each Play method first checks the session's music or sound setting. Music then goes
 * through PlayMusicHandler, which tracks the current category. Sounds and mixed tracks play as
 * one-shot clips at the manager's position, apart from musicPlayer.
 */
using UnityEngine;
using System;
using MiniJson;

public class AudioManager : MonoBehaviour {

	private const string SETTING_PATH = "AudioSetting";

	public AudioSource musicPlayer;
	
	/// <summary>
	/// The order must match the "sounds" array in the settings, because PlaySound indexes that
	/// array by this enum's number.
	/// </summary>
	public enum SoundType{
		OpenBox,
		CloseBox,
		Build,
		BuildFinish,
		BuildRemove,
		CollectCoin,
		Unlock,
		Win,
		Lose,
		Ring,
		Employ,
		Fire,
		Free,
		PageTranscript,
		PageArena,
		PageBar,
		PageSkill,
		PageTask,
		PageSailor,
		PageEquip,
		PagePrison,
		Drag,
		Drop,
		ShipFail,
		PageTailor,
		Compound,
		Decompose,
    }
	private enum MusicType{
		None,
		Main,
		Story,
		Battle,
        Fish,
	}

	private static AudioManager instance_;

	private string[] mixMusicNames_;
	private string[] mainMusicNames_;
	private string[] storyMusicNames_;
	private string[] battleMusicNames_;
	private string[] soundNames_;
    private string[] fishMusicNames_;

	/// <summary>
	/// Category now loaded in musicPlayer; it is None until the first track starts, so the first
	/// request always loads a track.
	/// </summary>
	private MusicType musicType_ = MusicType.None;

	public void Awake()
	{	
		DontDestroyOnLoad (this.gameObject);
		// A second instance logs an error but still replaces the stored one.
		if(instance_){Debug.LogError("Constructor twice!!!");}
		instance_ = this;
		Init();
	}

	public static AudioManager GetInstance()
	{
		return instance_;
	}

	public void Init()
	{
		JsonValue jsonData = HTUtility.LoadJsonSetting(SETTING_PATH);

		// Each list below is copied, in file order, from the JSON array of the same name into a
		// string array.
		int i=0;
		JsonValue mixMusicsValue = jsonData.Get("mixMusics");
		mixMusicNames_ = new string[mixMusicsValue.GetLength()];
		for(i=0; i<mixMusicsValue.GetLength(); ++i)
		{
			mixMusicNames_[i] = mixMusicsValue.Get(i).GetString();
		}

		JsonValue mainMusicsValue = jsonData.Get("mainMusics");
		mainMusicNames_ = new string[mainMusicsValue.GetLength()];
		for(i=0; i<mainMusicsValue.GetLength(); ++i)
		{
			mainMusicNames_[i] = mainMusicsValue.Get(i).GetString();
		}

		JsonValue storyMusicsValue = jsonData.Get("storyMusics");
		storyMusicNames_ = new string[storyMusicsValue.GetLength()];
		for(i=0; i<storyMusicsValue.GetLength(); ++i)
		{
			storyMusicNames_[i] = storyMusicsValue.Get(i).GetString();
		}
		
		JsonValue battleMusicsValue = jsonData.Get("battleMusics");
		battleMusicNames_ = new string[battleMusicsValue.GetLength()];
		for(i=0; i<battleMusicsValue.GetLength(); ++i)
		{
			battleMusicNames_[i] = battleMusicsValue.Get(i).GetString();
		}

        JsonValue fishMusicsValue = jsonData.Get("fishMusics");
        fishMusicNames_ = new string[fishMusicsValue.GetLength()];
        for (i = 0; i < fishMusicsValue.GetLength(); ++i)
        {
            fishMusicNames_[i] = fishMusicsValue.Get(i).GetString();
        }
		
		JsonValue soundsValue = jsonData.Get("sounds");
		soundNames_ = new string[soundsValue.GetLength()];
		for(i=0; i<soundsValue.GetLength(); ++i)
		{
			soundNames_[i] = soundsValue.Get(i).GetString();
		}
	}
	
	public void Start () 
	{

	}
	
	public void Update () 
	{
	
	}

	public void RandomMixMusic()
	{
		if(!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}

		if(mixMusicNames_==null || mixMusicNames_.Length<=0)
		{
			return;
		}

		// Random.Range with ints excludes the upper bound, so with three names the index is 0, 1
		// or 2.
		AudioClip clip = ResourceRouter.LoadAudio(mixMusicNames_[UnityEngine.Random.Range(0, mixMusicNames_.Length)]);
		AudioSource.PlayClipAtPoint(clip, this.transform.position);
	}

	public void PlayMainMusic()
	{
		if(!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}
		PlayMusicHandler(MusicType.Main, mainMusicNames_);
	}

	public void PlayStoryMusic()
	{
		if(!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}
		PlayMusicHandler(MusicType.Story, storyMusicNames_);
	}

    public void PlayBattleMusic()
	{
		if(!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}
		PlayMusicHandler(MusicType.Battle, battleMusicNames_);
	}
    public void PlayFishMusic()
    {
       
        if (!SessionManager.GetInstance().IsMusicOn())
        {
            return;
        }
        PlayMusicHandler(AudioManager.MusicType.Fish, this.fishMusicNames_);
    }

	private void PlayMusicHandler(MusicType musicType, string[] musicNames)
	{
		if(musicNames==null || musicNames.Length<=0)
		{
			return;
		}
		// A repeat request for the current category keeps the same track and resumes it if
		// stopped, rather than picking a new one.
		if(this.musicType_ ==  musicType)
		{
			if(!this.musicPlayer.isPlaying)
				this.musicPlayer.Play();
			return;
		}
		// Switching category stops the old track and loads a fresh random one that loops until the
		// next switch.
		this.musicType_ =  musicType;
		StopMusic();
		
		musicPlayer.clip = ResourceRouter.LoadAudio(musicNames[UnityEngine.Random.Range(0, musicNames.Length)]);
		musicPlayer.loop = true;
		musicPlayer.Play();
	}
	
	/// <summary>
	/// Not gated by the music setting, so it stops playback even when music is off.
	/// </summary>
	public void StopMusic()
	{
		if(this.musicPlayer.isPlaying)
		{
			this.musicPlayer.Stop();
		}		
	}

	public void PlayMusic()
	{
		if(!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}

		this.musicPlayer.Play();
	}	

	public void PauseMusic()
	{
		if(!SessionManager.GetInstance().IsMusicOn())
		{
			return;
		}

		this.musicPlayer.Pause();
	}	

	public AudioClip PlaySound(SoundType soundType)
	{
		if(!SessionManager.GetInstance().IsSoundOn())
		{
			return null;
		}		

		if(soundNames_==null || soundNames_.Length<=0)
		{
			return null;
		}

		// Example: SoundType.Win is 7, so this plays soundNames_[7]; a list with eight or fewer
		// names throws an index error.
		AudioClip clip = ResourceRouter.LoadAudio(soundNames_[(int)soundType]);
		AudioSource.PlayClipAtPoint(clip, this.transform.position);
		return clip;
	}


    public AudioClip PlaySound(AudioClip currentMusic)
    {
        if (!SessionManager.GetInstance().IsSoundOn())
        {
            return null;
        }

        // Returns null when no sound names are loaded, even though the given clip does not come
        // from that list.
        if (soundNames_ == null || soundNames_.Length <= 0)
        {
            return null;
        }

        AudioSource.PlayClipAtPoint(currentMusic, this.transform.position);
        return currentMusic;
    }
}
