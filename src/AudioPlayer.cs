/*
 * Plays looping background music and one-shot sound effects and voice lines from Resources on one
 * persistent GameObject. Builder creates it on first use and keeps it across scene loads; Awake,
 * which runs inside that AddComponent call, adds the music AudioSource and loads the three volumes
 * from PlayerPrefs. Each effect or voice gets its own new AudioSource, which a coroutine destroys
 * after the clip's length.
 */
using UnityEngine;
using System.Collections;

public class AudioPlayer : MonoBehaviour
{
    private GameObject audioObj;
    private AudioSource Sound;//!!< 当前音乐组件 >!!//
    public float audioVolume = 1;//!!< 游戏音效音量 >!!//
    public float soundVolume = 1;//!!< 背景音乐音量 >!!//
    public float voiceVolume = 1;//!!< 语音音量 >!!//

    /// <summary>
    /// Set only through Builder; adding AudioPlayer elsewhere does not set this field.
    /// </summary>
    private static AudioPlayer m_auduiPlayer = null;
    public static AudioPlayer Builder()
    {
        if (m_auduiPlayer == null)
        {
            m_auduiPlayer = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
            DontDestroyOnLoad(m_auduiPlayer.gameObject);
        }

        return m_auduiPlayer;
    }

    void Awake()
    {
        // Adds a listener only when the scene has none.
        AudioListener al = FindObjectOfType<AudioListener>();
        if (al == null)
        {
            gameObject.AddComponent<AudioListener>();
        }


        
        audioObj = gameObject;
        Sound = audioObj.AddComponent<AudioSource>();

        // -1 marks a missing key, so the field's default is stored on first run and then read
        // back.
        if (PlayerPrefs.GetFloat("EffectValue", -1) == -1)
        {
            PlayerPrefs.SetFloat("EffectValue", audioVolume);
        }

        audioVolume = PlayerPrefs.GetFloat("EffectValue");

        if (PlayerPrefs.GetFloat("MusicValue", -1) == -1)
        {
            PlayerPrefs.SetFloat("MusicValue", soundVolume);
        }

        soundVolume = PlayerPrefs.GetFloat("MusicValue");

        if (PlayerPrefs.GetFloat("SpeakValue", -1) == -1)
        {
            PlayerPrefs.SetFloat("SpeakValue", voiceVolume);
        }

        voiceVolume = PlayerPrefs.GetFloat("SpeakValue");
    }

    // 音乐
    public void PlaySound(string audioName)
    {
        Sound.clip = (AudioClip)Resources.Load(audioName, typeof(AudioClip));
        Sound.loop = true;//设置循环
        // Volume is applied only when music starts; call UpdataSoundVolume after changing
        // soundVolume.
        Sound.volume = soundVolume;//设置音量大小
        Sound.Play();
    }

    
    public void StopSound()
    {
        Sound.Stop();
    }


    /// <summary>
    /// 更新音量大小
    /// </summary>
    public void UpdataSoundVolume()
    {

        if (Sound != null)
        {
            Sound.volume = soundVolume;
        }
    }

    /// <summary>  
    /// 音效  
    /// </summary>  
    /// <param name="audioName">音效名</param>
    public void PlayAudio(string audioName, float volume = 1)
    {
        PlayAudio((AudioClip)Resources.Load(audioName, typeof(AudioClip)), volume);
        
    }

    public void PlayAudio(AudioClip audioClip, float volume = 1)
    {
        AudioSource audio = audioObj.AddComponent<AudioSource>();
        audio.clip = audioClip;
        audio.volume = audioVolume;//设置音量大小
        // Effective volume is the global effect volume times the per-call factor: 0.5 × 0.8 = 0.4.
        audio.volume *= volume;
        audio.Play();
        // The temporary source is removed after the clip's length through CoroutineManager's AUDIO
        // coroutine.
        CoroutineManager.CreateCoroutine(CoroutineManagerType.AUDIO, WaitDestroyAudio(audio.clip.length, audio));
    }

    /// <summary> 
    /// 说话 
    /// </summary> 
    /// <param name="audioName">音效名</param> 
    public void PlayVoiceAudio(string audioName)
    {
        AudioSource audio = audioObj.AddComponent<AudioSource>();
        audio.clip = (AudioClip)Resources.Load(audioName, typeof(AudioClip));
        audio.volume = voiceVolume;//设置音量大小
        audio.Play();

        CoroutineManager.CreateCoroutine(CoroutineManagerType.AUDIO, WaitDestroyAudio(audio.clip.length, audio));
    }

    public IEnumerator WaitDestroyAudio(float time, AudioSource audioSource)
    {
        yield return new WaitForSeconds(time);
        Destroy(audioSource);
    }
}
