/*
 * Creates one militia at this object's position, plays a sound on it, and tells the game manager
 * so the militia street count rises.
 */
using UnityEngine;

[System.Serializable]
public class MilitiaSpawner : MonoBehaviour
{
    public GameObject militiaPrefab;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Spawn(AudioClip clip = null, float sfxVolume = 1)
    {
        GameObject militia = Instantiate(militiaPrefab, transform.position, Quaternion.identity);

        // Without a supplied clip, a fallback clip is loaded from Resources by path on every
        // spawn.
        if(clip)
        {
            SoundManager.Instance.PlaySoundOnObject(clip, militia, sfxVolume);
        }
        else
        {
            SoundManager.Instance.PlaySoundOnObject("Sfx/Police_Scanner-ScanMan-1157209815", militia, sfxVolume);
        }

        Guerilla.GameManager.Instance.MilitiaSpawned();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
