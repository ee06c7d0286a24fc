/*
 * Plays background music by swapping the clip on one AudioSource, and plays effects by spawning
 * their AudioSource prefabs from the "sounds" pool. Each play call checks the saved audio setting
 * first. The instance is exposed statically from Awake, and Start looks up the pool and starts the
 * main music.
 */
using PathologicalGames;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioSource source;
    public AudioClip MainScene;
    public AudioClip Fights;
    public AudioSource ButtonCollectSound;
    public AudioSource ButtonClickSound;
    public AudioSource ButtonSwapSound;
    public AudioSource VitorySound;
    public AudioSource HornSound;

    SpawnPool pool;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        pool = PoolManager.Pools["sounds"];
        PlayMain();
    }

    public void Pause()
    {
        this.source.Pause();
    }

    public void PlayMain()
    {
        Debug.LogWarning(string.Format("Is audio on {0}", LocalSave.GetAudioOn()));
        // The clip is assigned even when audio is off, so a later SetIsOn(true) resumes with the
        // right track.
        source.clip = MainScene;
        if (!LocalSave.GetAudioOn())
            return;
        source.Play();
    }

    public void PlayFight()
    {
        source.clip = Fights;
        if (!LocalSave.GetAudioOn())
            return;
        source.Play();
    }

    public void PlayCollectSound()
    {
        if (!LocalSave.GetAudioOn())
            return;
        pool.Spawn(this.ButtonCollectSound);
    }

    public void PlayClickSound()
    {
        if (!LocalSave.GetAudioOn())
            return;
        pool.Spawn(this.ButtonClickSound);
    }

    public void PlaySwipeSound()
    {
        if (!LocalSave.GetAudioOn())
            return;
        pool.Spawn(this.ButtonSwapSound);
    }

    public void PlayVitorySound()
    {
        if (!LocalSave.GetAudioOn())
            return;

        pool.Spawn(this.VitorySound);
    }

    public void PlayHornSound()
    {
        if (!LocalSave.GetAudioOn())
            return;

        pool.Spawn(this.HornSound);
    }


    public void SetIsOn(bool on)
    {
        if (on)
        {
            // Play is skipped when the track is already playing, so turning audio on twice does
            // not restart it.
            if (!source.isPlaying)
                source.Play();

        }
        else
        {
            this.source.Pause();
            // Turning audio off also despawns every pooled effect, cutting off any effect sound
            // still playing.
            pool.DespawnAll();
        }
    }
}
