/*
 * Plays sound effects on a fixed pool of AudioSources added to this persistent object, and plays
 * music on the object's own AudioSource. Each pool index acts as a channel handle: PlayClip claims
 * the first idle source and returns its index, or -1 when none is idle or the game's sound volume
 * is zero. StopChannel and SetVolume accept that index. Per-channel arrays record a start volume,
 * target, start time and duration for timed volume changes, and other methods find sources by the
 * clip they hold.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour 
{
    #region Members
    AudioSource[] sources;

    /// <summary>
    /// Read once in Awake; changing it later does not resize the pool.
    /// </summary>
    public int sourcesNumber = 16;
    
    /// <summary>
    /// Indexed like sources, with one entry per channel.
    /// </summary>
    float[] oldVolume;
    float[] newVolume;
    float[] transitionStart;
    float[] transitionTime;
    
    AudioSource gameMusic;

    public static SoundManager instance;
    #endregion

    #region MonoBehaviour
    void Awake ()
    {
        //Check if instance already exists
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;

            DontDestroyOnLoad(gameObject);
            // Fetched before the pool is added, so this is the object's existing AudioSource and
            // never a pool source; PlayMusic and StopMusic skip it when it is null.
            gameMusic = GetComponent<AudioSource>();
            sources = new AudioSource[sourcesNumber];
            for(int i = 0; i < sources.Length; i++)
                sources[i] = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
            
            oldVolume = new float[sources.Length];
            newVolume = new float[sources.Length];
            
            transitionStart = new float[sources.Length];
            transitionTime = new float[sources.Length];
            for(int i = 0; i < sources.Length; i++)
            {
                oldVolume[i] = 1f;
                newVolume[i] = 1f;
                transitionStart[i] = 0f;
                // Channels start at full volume, with start and target equal.
                transitionTime[i] = 0.00001f;
            }
        }
        //If instance already exists and it's not this:
        else if (instance != this)
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a SoundManager.
            Destroy (gameObject);    
    }
    #endregion

    #region PublicMeths
    /// <summary>
    /// Sets the volume at once and makes start and target equal.
    /// </summary>
    public void SetVolume(int i, float newVol)
    {
        oldVolume[i] = newVol;
        newVolume[i] = newVol;
        sources[i].volume = newVol;
    }
    
    /// <summary>
    /// Records a change from the current volume to newVol starting now; this method does not change
    /// the source's volume itself.
    /// </summary>
    public void SetVolume(int i, float newVol, float time)
    {
        oldVolume[i] = sources[i].volume;
        newVolume[i] = newVol;
        transitionStart[i] = Time.time;
        transitionTime[i] = time;
    }
    
    public void SetVolumeAll(float newVol)
    {
        foreach(AudioSource s in sources)
        {
            // IndexOf finds this source's channel so the volume arrays stay aligned with sources.
            int n = System.Array.IndexOf(sources, s);
            oldVolume[n] = newVol;
            newVolume[n] = newVol;
            s.volume = newVol;
        }
    }

    public void SetVolumeMusic(float newVol)
    {
        gameMusic.volume = newVol;
    }
    
    public void SetVolume(AudioClip c, float newVol)
    {
        foreach(AudioSource s in sources)
        {
            int n = System.Array.IndexOf(sources, s);
            if(s.clip == c)
            {
                oldVolume[n] = newVol;
                newVolume[n] = newVol;
                s.volume = newVol;
            }
        }
    }
    
    public void SetVolume(AudioClip c, float newVol, float time)
    {
        foreach(AudioSource s in sources)
        {
            int n = System.Array.IndexOf(sources, s);
            if(s.clip == c)
            {
                oldVolume[n] = s.volume;
                newVolume[n] = newVol;
                transitionStart[n] = Time.time;
                transitionTime[n] = time;
            }
        }
    }
    
    /// <summary>
    /// Returns the channel index, or -1 if nothing was played.
    /// </summary>
    public int PlayClip(AudioClip c, bool loop = false)
    {
        return PlayClip(c, loop, 1);
    }
    
    public int PlayClip(AudioClip c, bool loop, float volume)
    {
        // Nothing plays while GameManager's sound volume is 0 or less.
        if(GameManager.instance.soundVolume > 0)
        {
            foreach(AudioSource s in sources)
            {
                // Paused sources also report not playing, so a paused clip's channel can be taken
                // over.
                if(!s.isPlaying)
                {
                    int n = System.Array.IndexOf(sources, s);
                    s.clip = c;
                    s.loop = loop;
                    s.Play();
                    // Volume is set after Play and also resets that channel's timed-change record.
                    SetVolume(n, volume);
                    return n;
                }
            }
        }
        return -1;
    }
    
    /// <summary>
    /// Only channels whose bit is set in mask are candidates: mask 5 (binary 101) allows channels 0
    /// and 2. Volume is always 1.
    /// </summary>
    public int PlayClip(AudioClip c, int mask, bool loop)
    {
        if(GameManager.instance.soundVolume > 0)
        {
            for(int i = 0; i < sources.Length; i++)
            {
                if(((mask & (1 << i)) > 0) && !sources[i].isPlaying)
                {
                    sources[i].clip = c;
                    sources[i].loop = loop;
                    sources[i].Play();
                    SetVolume(i, 1f);
                    return i;
                }
            }
        }

        return -1;
    }
    
    /// <summary>
    /// Coroutine that the caller must pass to StartCoroutine; the channel index from PlayClip is
    /// discarded.
    /// </summary>
    public IEnumerator PlayClipDelayed(AudioClip c, float delay, bool loop = false, float volume = 1f)
    {
        yield return new WaitForSeconds(delay);

        PlayClip(c, loop, volume);
    }
    
    public IEnumerator PlayMusicDelayed(AudioClip c, float delay, bool loop = false, float volume = 1f)
    {
        yield return new WaitForSeconds(delay);
        PlayMusic(c, loop, volume);
    }
    
    /// <summary>
    /// Restarts the music source with the new clip; skipped when music volume is 0 or less or there
    /// is no music source.
    /// </summary>
    public void PlayMusic(AudioClip c, bool loop, float volume = 1f)
    {
        if(GameManager.instance.musicVolume > 0)
        {
            if(gameMusic != null)
            {
                gameMusic.Stop();
                gameMusic.clip = c;
                gameMusic.loop = loop;
                gameMusic.volume = volume;
                gameMusic.Play();
            }
        }
    }
    
    public void PauseClip(AudioClip c)
    {
        foreach(AudioSource s in sources)
            if(s.clip == c && s.isPlaying)
                s.Pause();
    }
    
    public void PauseMusic()
    {
        gameMusic.Pause();
    }
    
    public void UnpauseMusic()
    {
        gameMusic.UnPause();
    }
    
    /// <summary>
    /// Clearing the clip keeps clip-based lookups such as IsClipSounding and SetVolume from
    /// matching the stopped source.
    /// </summary>
    public void StopClip(AudioClip c)
    {
        foreach(AudioSource s in sources)
            if(s.clip == c)
            {
                s.Stop();
                s.clip = null;
            }
    }

    public void StopMusic()
    {
        if(gameMusic != null)
            gameMusic.Stop();
    }
    
    /// <summary>
    /// The i &gt;= 0 test lets callers pass the -1 that PlayClip returns when nothing played.
    /// </summary>
    public void StopChannel(int i)
    {
        if(i >= 0 && sources[i] != null)
            sources[i].Stop();
    }
    
    public IEnumerator StopChannelDelayed(int i, float delay)
    {
        yield return new WaitForSeconds(delay);
        StopChannel(i);
    }
    
    public void StopAll()
    {
        foreach(AudioSource s in sources)
            if(s != null)
                s.Stop();
    }
    
    /// <summary>
    /// True if any pool source holds this clip and is playing; a paused source counts as not
    /// sounding.
    /// </summary>
    public bool IsClipSounding(AudioClip clip)
    {
        bool clipIsSounding = false;
        foreach(AudioSource snd in sources)
            if(snd.clip != null && snd.clip.Equals(clip) && snd.isPlaying)
            clipIsSounding = true;
        return clipIsSounding;
    }
    #endregion

}
