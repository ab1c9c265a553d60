using UnityEngine;
using System.Collections;

/// <summary>
/// A pickup that can be collected once, runs a sequence of effects, and then removes itself.
/// </summary>
public class CitShellCollectable : MonoBehaviour {
    public ParticleSystem collectableParticles;
    public ParticleSystem collectedParticles;
    public ParticleSystem destroyedParticles;
    public CollectableCounter collCounter;
    private bool collected;
    public AudioClipPlayer audioClipPlayer;
    public Color collectedColor = Color.blue;

    void Start()
    {
        collectableParticles.Play();
        collectedParticles.Stop();
        destroyedParticles.Stop();
    }

    public IEnumerator Collected(Quaternion textRotation)
    {
        // Repeated triggers exit here, so the count and sounds play only once.
        if (collected)
        {
            yield break;
        }
        collected = true;
        renderer.material.color = collectedColor;
        collectableParticles.Stop(); //turn off ambient particles
        collectedParticles.Play(); //play ignition particles
        audioClipPlayer.PlayClip(3, false, 1); //ignition sound

        audioClipPlayer.audioSource.PlayOneShot(audioClipPlayer.audioClips[0]); //counter sound

        WaitForSeconds destroyWait2 = new WaitForSeconds(1.8f);
        WaitForSeconds destroyWait3 = new WaitForSeconds(5);
        StartCoroutine(collCounter.ShowCount(transform.position, textRotation));
        yield return destroyWait2;

        collectedParticles.Stop(); //turn off ignition particles
        destroyedParticles.Play(); //play destroyed particles
        audioClipPlayer.PlayClip(1, false, 1); //play explosion sound
        audioClipPlayer.audioSource.PlayOneShot(audioClipPlayer.audioClips[2]); //destroyed sound
        // The extra frame delays hiding the pickup so the destroy effect shows, even on the first
        // pickup.
        yield return null; //wait for another frame to account for initial lag on the first pickup
        renderer.enabled = false; //make the object invisible
        yield return destroyWait3;
        Destroy(this.gameObject); //destroy it after 5 seconds

    }
}
