using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the short sound effects. Each sound gets its own AudioSource at the given place, which is
/// removed when the clip ends. Nothing plays while the sound setting of SoundManager is off.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();

    public void playButton()
    {
        playSound("button", transform, 1.0f);
    }

    public void playSound(string name, Transform at, float volume)
    {
        if (!Singleton<SoundManager>.Instance.sound)
        {
            return;
        }
        AudioClip clip = getClip(name);
        if (clip == null)
        {
            return;
        }
        GameObject go = new GameObject("sound_" + name);
        go.transform.parent = transform;
        go.transform.position = at != null ? at.position : transform.position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = false;
        source.volume = volume;
        source.Play();
        StartCoroutine(destroySound(go, clip.length));
    }

    private IEnumerator destroySound(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(go);
    }

    private AudioClip getClip(string name)
    {
        AudioClip clip;
        if (!m_clips.TryGetValue(name, out clip))
        {
            clip = (AudioClip)Resources.Load("Sound/" + name, typeof(AudioClip));
            m_clips[name] = clip;
        }
        return clip;
    }
}
