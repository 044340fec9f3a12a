/*
 * Plays the kill particles and kill sound together; move, spawn and kill sounds are public fields
 * for callers.
 */
using UnityEngine;

public class PieceEffects : MonoBehaviour
{
    [SerializeField] ParticleSystem spownParticles, killParticles;
    [SerializeField] public SoundEffect moveStepSound, spownSound, killSound;
    public void PlayKillEffect(Vector2 pos)
    {
        print("somthing");
        killParticles.Play();
        killSound.Play();
    }
}
