/*
 * Persistent audio manager with one music source and a pool of effect sources, loading clips from
 * Resources under "Audio/". Volumes live in PlayerPrefs and setters also apply them to the
 * sources. Instance finds the object named "OOAudioPlayer" once and caches it; DontDestroyOnLoad
 * keeps it across scenes.
 */
using UnityEngine;
using System.Resources;

public class OOAudioPlayer : MonoBehaviour
{
    public AudioSource BGMPlayer;
    public AudioSource[] SEPlayers;

    /// <summary>
    /// The volume properties below read PlayerPrefs, not these fields.
    /// </summary>
    public float mSoundVolume = 1.0f;
    public float mMusicVolume = 1.0f;

    /// <summary>
    /// Awake overwrites this with "Audio/", replacing any inspector value.
    /// </summary>
    public string mSoundPath = string.Empty;



    private static volatile OOAudioPlayer mInstance = null;

    public float SoundVolume
    {
        get
        {
            // Defaults to 1 when nothing is saved; the setter applies the value to every effect
            // source and saves at once.
            return PlayerPrefs.GetFloat("SoundVolume", 1);
        }

        set
        {
            foreach (AudioSource audioSource in SEPlayers)
            {
                audioSource.volume = value;
            }
            PlayerPrefs.SetFloat("SoundVolume", value);
            PlayerPrefs.Save();
        }
    }

    public float MusicVolume
    {
		get { 
			return PlayerPrefs.GetFloat("MusicVolume", 1); 
		}
        set {
            this.BGMPlayer.volume = value;
			PlayerPrefs.SetFloat("MusicVolume", value); 
			PlayerPrefs.Save ();
		}
    }

    public static OOAudioPlayer Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject audioPlayer = GameObject.Find("OOAudioPlayer");
                
                mInstance = audioPlayer.GetComponent<OOAudioPlayer>();


            }
            return mInstance;
        }
    }

    void Awake()
    {
        GameObject.DontDestroyOnLoad(this.gameObject);
        this.mSoundPath = "Audio/";
    }

    void Start()
    {
    }

    void Update()
    {
    }

    private AudioSource FreeSEPlayer
    {
        get
        {
            foreach (AudioSource audioSource in SEPlayers)
            {
                // Takes the first source with no clip or not playing; when all are busy it returns
                // null and the sound is dropped.
                if (audioSource.clip == null || !audioSource.isPlaying)
                {
                    return audioSource;
                }
            }
            return null;
        }
    }

    public AudioSource PlaySound(string soundName)
    {
        // Returns null if the clip is missing or no effect source is free; sounds play once at the
        // saved volume.
        object tObj = Resources.Load(mSoundPath + soundName);
        if (tObj != null)
        {
            AudioClip tAudioClip = (AudioClip)tObj;
            return PlaySound(tAudioClip, SoundVolume, false);
        }
        else
        {
            return null;
        }
    }

    public AudioSource PlayMusic(string musicName)
    {
        object tObj = Resources.Load(mSoundPath + musicName);
        if (tObj != null)
        {
            AudioClip tAudioClip = (AudioClip)tObj;
            PlayMusic(tAudioClip, MusicVolume);
            return this.BGMPlayer;
        }
        else
        {
            return null;
        }
    }

    AudioSource PlaySound(AudioClip audioClip, float volumeValue, bool isLoop)
    {
        AudioSource mAudioPlayer = FreeSEPlayer;
        if (mAudioPlayer != null)
        {
            mAudioPlayer.clip = audioClip;
            mAudioPlayer.volume = volumeValue;
            mAudioPlayer.loop = isLoop;
            mAudioPlayer.pitch = 1.0f;
            mAudioPlayer.Play();

            return mAudioPlayer;
        }
        else
        {
            return null;
        }
    }

    bool PlayMusic(AudioClip audioClip, float volumeValue)
    {
        // Play restarts the clip from the start even when it is already the current one.
        if (BGMPlayer.clip != audioClip)
        {
            BGMPlayer.clip = audioClip;
            BGMPlayer.volume = volumeValue;
            BGMPlayer.Play();
            return true;
        }
        else
        {
            BGMPlayer.volume = volumeValue;
            BGMPlayer.Play();
            return true;
        }
    }

    public void StopAllSound()
    {
        foreach (AudioSource audioSource in this.SEPlayers)
        {
            if (audioSource.clip != null && audioSource.isPlaying)
            {
                audioSource.Stop();
                // Loop is cleared only on sources that were stopped here.
                audioSource.loop = false;
            }
        }
    }

    public void StopMusic()
    {
        // Clearing the clip makes the next PlayMusic take the new-clip branch, even for the same
        // clip.
        this.BGMPlayer.clip = null;
        this.BGMPlayer.Stop();
    }
}
