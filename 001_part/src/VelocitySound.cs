/*
 * Plays a sound that follows this object from a random start point and drives its volume and pitch
 * from the Rigidbody2D speed. Both values ease toward speed divided by maxSpeed, clamped to 0–1.
 */
using UnityEngine;

public class VelocitySound : MonoBehaviour
{
    public SoundDefinition sound;
    public float minSpeed = 0f;
    public float maxSpeed = 10f;

    public SoundInstance instance { get; internal set; }

    void OnEnable()
    {
        instance = AudioSystem.PlayFollowing(sound, gameObject, 0f, 1f);
        instance.audioSource.time = Random.Range(0f, instance.audioSource.clip.length);
    }

    void OnDisable()
    {
        if(!instance)
        {
            return;
        }

        AudioSystem.StopAndDestroy(instance);
    }

    void Update()
    {
        // With maxSpeed 10, a speed of 5 gives 0.5 and a speed of 12 clamps to 1.
        float speed01 = Mathf.Clamp01(GetComponent<Rigidbody2D>().velocity.magnitude / maxSpeed);
        
        // Lerping by deltaTime × 15 smooths sudden speed changes over a few frames.
        instance.normalizedVolume = Mathf.Lerp(instance.normalizedVolume, speed01, Time.deltaTime * 15f);
        instance.normalizedPitch = Mathf.Lerp(instance.normalizedPitch, speed01, Time.deltaTime * 15f);
    }
}
