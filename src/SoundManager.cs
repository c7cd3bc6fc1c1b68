/*
 * Keeps sound and music on/off flags persisted in PlayerPrefs under "sound" and "music", where 1
 * means on and a missing key counts as on. OnStart loads both flags and mutes the "bgmusic"
 * AudioSource under the camera when music is off. OnStart must run before changeMusic, which needs
 * that source.
 */
using System.Collections.Generic;
using UnityEngine;
public class SoundManager : Singleton<SoundManager>
{
    private Dictionary<string, AudioClip> m_BGMList = new Dictionary<string, AudioClip>();

    public AudioSource bgAudioSource;
    public bool sound = true;
    public bool music = true;

    public void OnStart()
    {
        sound = getSound();
        bgAudioSource = Singleton<GameValues>.Instance.camera.transform.Find("bgmusic").GetComponent<AudioSource>();
        music = getMusic();
        bgAudioSource.mute = !music;
    }

    private void setSound(bool isOpen)
    {
        // Only the flag and its stored value change; no AudioSource is touched for sound.
        sound = isOpen;
        PlayerPrefs.SetInt("sound", isOpen ? 1 : 0);
    }

    public bool getSound()
    {
        return PlayerPrefs.GetInt("sound", 1) == 1;
    }

    public void changeSound()
    {
        sound = !sound;
        setSound(sound);
    }

    private void setMusic(bool isOpen)
    {
        bgAudioSource.mute = !isOpen;
        PlayerPrefs.SetInt("music", isOpen ? 1 : 0);
    }

    public bool getMusic()
    {
        return PlayerPrefs.GetInt("music", 1) == 1;
    }

    public void changeMusic()
    {
        music = !music;
        setMusic(music);
    }

    public void StopBGM()
    {
    }
}
