/*
 * Plays the game's music and sound effects from one object kept across scene loads. Awake gives
 * each clip its own AudioSource on that object with a fixed volume, and each effect method plays
 * its source only while the static isGameSFXEnable is true. Background music instead checks the
 * saved music preference each time it is started.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManagerGameSound : MonoBehaviour 
{

	/// <summary>
	/// Set by the first instance to wake; callers reach the sounds through it.
	/// </summary>
	public static ManagerGameSound instance;
	public AudioClip clipBgMusic;
	public AudioClip clipObjectMotion;
	public AudioClip clipButtonClick;
	public AudioClip clipClearLine;
	public AudioClip clipBoomBlust1;
	public AudioClip clipBoomBlust2;
	public AudioClip clipSpecialPieceBorn;
	public AudioClip clipSpecialPieceGift;
	public AudioClip clipCollectItem1;
	public AudioClip clipCollectSpecial1;
	public AudioClip clipCorrectAnswer;
	public AudioClip clipWrongAnswer;
	public AudioClip clipGameWin;
	public AudioClip clipGameLose;

	private AudioSource SpeakerBgMusic;
	private AudioSource SpeakerObjectMotion;
	private AudioSource SpeakerButtonClick;
	private AudioSource SpeakerClearLine;
	private AudioSource SpeakerBoomBlust1;
	private AudioSource SpeakerBoomBlust2;
	private AudioSource SpeakerSpecialPieceBorn;
	private AudioSource SpeakerSpecialPieceGift;
	private AudioSource SpeakerCollectItem1;
	private AudioSource SpeakerCollectSpecial1;
	private AudioSource SpeakerCorrectAnswer;
	private AudioSource SpeakerWrongAnswer;
	private AudioSource SpeakerGameWin;
	private AudioSource SpeakerGameLose;
	/// <summary>
	/// Static and read by every effect method; it is loaded from saved preferences in Start, so
	/// code that changes the setting must update this too.
	/// </summary>
	public static bool isGameSFXEnable=false;
	private const float lowPtich = 0.5f;
	private const float highPitch = 5f;
	private const float reductionFactor = 0.1f;
	float userInput;
	public void Awake()
	{
		// A later copy destroys its own object so the first instance keeps serving sounds.
		if(!instance)
		{
			instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
		DontDestroyOnLoad(this.gameObject);

		// Only background music loops; its volume of 0.15 keeps it under the effects, most of
		// which play at 0.9.
		SpeakerBgMusic = AddAudioSourceByElmevo(clipBgMusic,true,true,0.15f);
		SpeakerObjectMotion = AddAudioSourceByElmevo(clipObjectMotion,false, false,0.9f);
		SpeakerButtonClick = AddAudioSourceByElmevo(clipButtonClick,false, false,0.9f);
		SpeakerClearLine = AddAudioSourceByElmevo(clipClearLine,false, false,0.1f);
		SpeakerBoomBlust1 = AddAudioSourceByElmevo(clipBoomBlust1,false, false,0.1f);
		SpeakerBoomBlust2 = AddAudioSourceByElmevo(clipBoomBlust2,false, false,0.2f);
		SpeakerSpecialPieceBorn = AddAudioSourceByElmevo(clipSpecialPieceBorn,false, false,0.6f);
		SpeakerSpecialPieceGift = AddAudioSourceByElmevo(clipSpecialPieceGift,false, false,0.6f);
		SpeakerCollectItem1 = AddAudioSourceByElmevo(clipCollectItem1,false, false,0.9f);
		SpeakerCollectSpecial1 = AddAudioSourceByElmevo(clipCollectSpecial1,false, false,0.9f);
		SpeakerWrongAnswer = AddAudioSourceByElmevo(clipWrongAnswer,false, false,0.9f);
		SpeakerCorrectAnswer = AddAudioSourceByElmevo(clipCorrectAnswer,false, false,0.9f);
		SpeakerGameWin = AddAudioSourceByElmevo(clipGameWin,false, false,0.9f);
		SpeakerGameLose = AddAudioSourceByElmevo(clipGameLose,false, false,0.9f);

	}
	void Start ()
	{
		isGameSFXEnable = DataPreferance.instance.isSFXEnable();
	}
	/// <summary>
	/// Adds a new AudioSource on every call, so each clip gets its own source and different effects
	/// can sound together.
	/// </summary>
	public AudioSource AddAudioSourceByElmevo(AudioClip clip, bool loop, bool playAwake, float vol) 
	{
		var newAudio = this.gameObject.AddComponent<AudioSource>();
		newAudio.clip = clip;
		newAudio.loop = loop;
		newAudio.playOnAwake = playAwake;
		newAudio.volume = vol;
		return newAudio;
	}
	void FixedUpdate()
	{
	}
	/// <summary>
	/// Passing false always stops the music; passing true plays it only while the saved music
	/// setting is on, and otherwise stops it.
	/// </summary>
	public void playStopBgMusic(bool playOrStop)
	{
		if(playOrStop==true && DataPreferance.instance.isBGMusicEnable())
		{
			SpeakerBgMusic.Play ();
		}
		else 
		{
			SpeakerBgMusic.Stop();
		}
	}
	/// <summary>
	/// Replaying restarts this source's clip, so rapid calls cut the previous play short.
	/// </summary>
	public void playSoundObjectMotion()
	{
		
		if(isGameSFXEnable)
		{
			SpeakerObjectMotion.Play();    
		}
	}
	public void playButtonClick()
	{
		if(isGameSFXEnable)
		{
			SpeakerButtonClick.Play();    
		} 
	}
	public void playClearLine()
	{
		if(isGameSFXEnable)
		{
			SpeakerClearLine.Play();    
		} 
	}
	public void playBoomBlust1()
	{
		if (isGameSFXEnable) 
		{
			SpeakerBoomBlust1.Play ();    
		} 
	}
	public void playBoomBlust2()
	{
		if (isGameSFXEnable) 
		{
			SpeakerBoomBlust2.Play ();    
		} 
	}
	public void playSpecialPiceBorn()
	{
		if(isGameSFXEnable)
		{
			SpeakerSpecialPieceBorn.Play();    
		}
	}

	public void playSpecialPieceGift()
	{
		if (isGameSFXEnable) 
		{
			SpeakerSpecialPieceGift.Play ();    
		}
	}
	public void playCollectItem1()
	{
		if(isGameSFXEnable)
		{
			SpeakerCollectItem1.Play();    
		}
	}
	public void playCollectSpecial1()
	{
		if(isGameSFXEnable)
		{
			SpeakerCollectSpecial1.Play();    
		}
	}
	public void playCorrectAnswer()
	{
		if(isGameSFXEnable)
		{
			SpeakerCorrectAnswer.Play();    
		}
	}
	public void playWrongAnswer()
	{
		if(isGameSFXEnable)
		{
			SpeakerWrongAnswer.Play();    
		}
	}
	public void playGameWin()
	{
		if(isGameSFXEnable)
		{
			SpeakerGameWin.Play();    
		}
	}
	public void playGameLose()
	{
		if(isGameSFXEnable)
		{
			SpeakerGameLose.Play();    
		}
	}


}
