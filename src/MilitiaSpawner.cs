using UnityEngine;

[System.Serializable]
public class MilitiaSpawner : MonoBehaviour
{
    public GameObject militiaPrefab;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Creates one militia at this spawnpoint, plays a sound on it, and registers it so
    /// militiaOnStreet counts it.
    /// </summary>
    public void Spawn(AudioClip clip = null, float sfxVolume = 1)
    {
        GameObject temp = Instantiate(militiaPrefab, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity);

        if(clip)
        {
            SoundManager.Instance.PlaySoundOnObject(clip, temp, sfxVolume);
        }
        else
        {
            // Without a clip, a fallback is loaded from Resources by path. If it is missing,
            // nothing plays.
            SoundManager.Instance.PlaySoundOnObject("Sfx/Police_Scanner-ScanMan-1157209815", temp, sfxVolume);
        }

        Guerilla.GameManager.Instance.MilitiaSpawned();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
