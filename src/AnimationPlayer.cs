/*
 * Restarts the assigned Animation from its first frame each time PlayAnimation is called.
 */
using UnityEngine;

public class AnimationPlayer : MonoBehaviour {

    public Animation Animation;

    public void PlayAnimation()
    {
        Animation.Stop();
        Animation.Rewind();
        Animation.Play();
    }
}
