/*
 * Looks up audio clips by string id for the rest of the game. The static methods use the most
 * recently awakened instance. Its dictionary is built lazily from audioEntry and rebuilt whenever
 * its count differs from the array length. PlayMe plays a clip once on a given source, and
 * PlayAudioAtPoint plays it at a world position. An empty or unknown id plays nothing.
 */
using UnityEngine;
using System.Collections.Generic;


//
//Dictionary entry script
//Assign string Sound ID & volume, set it to Audio Components
//

public class SoundManager : MonoBehaviour{
    public static SoundManager soundManager;

   [System.Serializable]
    public class AudioEntry
    {
        public AudioClip audioClip;

        public string id;

        public float volume = 1f;
    }

   public AudioEntry[] audioEntry;

    protected Dictionary<string, AudioEntry> audioDict;


    public static AudioEntry GetAudioEntry(string id)
    {
        if (soundManager == null) return null;
        // Rebuilds when the dictionary is missing or its size does not match the array, so changes
        // to audioEntry are picked up on the next lookup.
        if (soundManager.audioDict == null || soundManager.audioDict.Count != soundManager.audioEntry.Length)
            soundManager.InitAudioDict();

        AudioEntry entry = null;
        // An unknown id logs an error and returns null.
        if (!soundManager.audioDict.TryGetValue(id, out entry))
        {
            Debug.LogError("Invalid audio ID :" + id);
        }

        return entry;
    }

   public static void PlayMe(AudioSource audioSource, string id)
   {
        // An empty id returns silently, with no lookup and no error log.
        if (id == string.Empty) return;

        AudioEntry entry = GetAudioEntry(id);
        if (entry == null || entry.audioClip == null)
            return;

        audioSource.PlayOneShot(entry.audioClip, entry.volume);

       Debug.Log("Play sound " + id);
   }

   public static void PlayAudioAtPoint(Vector3 pos, string id)
   {
       if (id == string.Empty) return;

        AudioEntry entry = GetAudioEntry(id);
        if (entry == null || entry.audioClip == null)
            return;

        AudioSource.PlayClipAtPoint(entry.audioClip, pos, entry.volume);
   }

    protected void InitAudioDict()
   {
       // With no entries, audioDict stays null.
       if (audioEntry == null) return;

       if (audioDict == null) audioDict = new Dictionary<string, AudioEntry>();
       else audioDict.Clear();

       foreach (AudioEntry a in audioEntry)
        {
            // The first entry with a given id wins. Later duplicates are warned about and ignored.
            if (audioDict.ContainsKey(a.id))
            {
                Debug.LogWarning("Duplicate audio ID : " + a.id);
            }
            else
            {
                audioDict.Add(a.id, a);
            }
       }
   }

    protected void OnDestroy()
    {
        if (soundManager == this) soundManager = null;
    }

	// Use this for initialization
	protected void Awake () {
        soundManager = this;
	}
	
	void Start () {
	
	}

    void Update()
    {
    }
}
