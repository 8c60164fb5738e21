/*
 * Plays one-shot clips on objects' audio sources and crossfades between the van's radio audio and
 * this object's ambient audio. Each RadioPulse call keeps the radio side on for
 * radioPulseTurnOffDelay seconds. Update moves a blend value toward the radio or ambient end and
 * derives both volumes from it. Start needs a Van-tagged object with an AudioSource, and an
 * AudioSource on this object.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    public float soundVolumeMultiplier = 1.0f;
    public float radioPulseTurnOffDelay = 1.0f;
    public float radioPulseVolume = 0.2f;
    public float ambientVolume = 0.1f;
    public float musicBlendTime = 2.0f;

    public static SoundManager Instance{
        get {
            return instance;
        }

        set {
            instance = value;
        }
    }

    private float timeTillRadioPulseOff;

    public float musiclBlendProgress;
    private bool pulseStatus;

    private AudioSource vanAudioSource;
    private AudioSource mgrAudioSource;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        GameObject van = GameObject.FindGameObjectWithTag("Van");
        vanAudioSource = van.GetComponent<AudioSource>();
        mgrAudioSource = GetComponent<AudioSource>();

        
        RadioPulseMusic(false);
    }

    // Update is called once per frame
    void Update()
    {
        timeTillRadioPulseOff -= Time.deltaTime;
        if(timeTillRadioPulseOff < 0) {
            RadioPulseMusic(false);
        }

        // Progress moves one unit per second and is clamped to 0..musicBlendTime, so a full fade
        // takes musicBlendTime seconds.
        musiclBlendProgress = Mathf.Clamp(
            musiclBlendProgress + (pulseStatus ? 1 : -1) * Time.deltaTime,
            0, 
            musicBlendTime);

        UpdateRadioMusicVolume();
    }

    public bool PlaySoundOnObject(string soundName, GameObject obj, float sfxVolume = 1)
    {
        // Loads the clip from Resources by path and returns false when it is not found. Otherwise
        // it hands off to the clip overload.
        AudioClip clip = (AudioClip)Resources.Load(soundName, typeof(AudioClip));
        if(clip == null)
        {
            return false;
        }

        return PlaySoundOnObject(clip, obj, sfxVolume);
    }
    public bool PlaySoundOnObject(AudioClip clip, GameObject obj, float sfxVolume = 1)
    {
        AudioSource audioSource = obj.GetComponentInChildren<AudioSource>();

        if (audioSource == null) {
            audioSource = obj.GetComponent<AudioSource>();

            if (audioSource == null) {
                return false;
            }
        }

        if(clip == null) {
            return false;
        }

        audioSource.clip = clip;
        // A spatial blend of 1 makes the sound fully 3D, so it is heard from the object's
        // position.
        audioSource.spatialBlend = 1;
        // Sets the source's volume for this call, so repeated calls on the same source keep it.
        audioSource.volume = sfxVolume * soundVolumeMultiplier;
        audioSource.PlayOneShot(clip);
        return true;
    }

    public void RadioPulse() {
        timeTillRadioPulseOff = radioPulseTurnOffDelay;
        RadioPulseMusic(true);
    }
    private void RadioPulseMusic(bool on) {
        pulseStatus = on;
    }

    private void UpdateRadioMusicVolume() {
        // Example: progress 1 of a blend time of 2 gives a radio volume of 0.5 × 0.2 = 0.1 and an
        // ambient volume of 0.5 × 0.1 = 0.05.
        vanAudioSource.volume = musiclBlendProgress / musicBlendTime * radioPulseVolume;
        mgrAudioSource.volume = (1 - musiclBlendProgress / musicBlendTime) * ambientVolume;
    }
}
