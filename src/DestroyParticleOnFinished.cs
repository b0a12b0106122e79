/*
 * Plays a particle system and destroys its GameObject once a stopwatch started with the system's
 * duration runs out, with Update ticking the stopwatch each frame.
 */
using UnityEngine;
using System;

public class DestroyParticleOnFinished : MonoBehaviour
{
    public ParticleSystem ReferenceParticleSystem;

    private Warzone.System.Stopwatch KillTimer;

    void Start ()
	{
        if (ReferenceParticleSystem == null)
        {
            ReferenceParticleSystem = this.gameObject.GetComponent<ParticleSystem>();

            if (ReferenceParticleSystem == null)
            {
                throw new Exception ("DestroyParticleOnFinished: Missing particle effect!");
            }
        }

        KillTimer = new Warzone.System.Stopwatch();

        ReferenceParticleSystem.Play ();

        KillTimer.OnTimeIsUp += KillParticle;
        KillTimer.Start(ReferenceParticleSystem.duration);
	}

    void KillParticle()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// KillTimer is advanced here each frame, which relies on Start having already created it.
    /// </summary>
    void Update()
    {
        KillTimer.UpdateTime();
    }

}
