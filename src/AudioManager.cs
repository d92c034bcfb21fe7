using UnityEngine;

/// <summary>
/// Plays the looping music and the sound effects, unless muted. The mute settings are kept in
/// PlayerPrefs and act at once.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioClip MusicClip;
    public AudioClip ButtonTappedClip;
    public AudioClip MovedClip;

    private AudioSource _music;
    private AudioSource _effects;

    void Start()
    {
        _music = gameObject.AddComponent<AudioSource>();
        _music.clip = MusicClip;
        _music.loop = true;
        _effects = gameObject.AddComponent<AudioSource>();
    }

    public bool MusicMuted
    {
        get { return PlayerPrefs.GetInt("MusicMuted") == 1; }
        set
        {
            PlayerPrefs.SetInt("MusicMuted", value ? 1 : 0);
            if (value)
                _music.Stop();
            else
                PlayMusic();
        }
    }

    public bool SfxMuted
    {
        get { return PlayerPrefs.GetInt("SfxMuted") == 1; }
        set { PlayerPrefs.SetInt("SfxMuted", value ? 1 : 0); }
    }

    // Music already playing goes on rather than starting again.
    public void PlayMusic()
    {
        if (!MusicMuted && !_music.isPlaying)
        {
            _music.Play();
        }
    }

    public void ButtonTapped()
    {
        PlayEffect(ButtonTappedClip);
    }

    public void Moved()
    {
        PlayEffect(MovedClip);
    }

    private void PlayEffect(AudioClip clip)
    {
        if (!SfxMuted)
        {
            _effects.PlayOneShot(clip);
        }
    }
}
