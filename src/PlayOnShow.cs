/*
 * On each enable, plays a random animation of the assigned armature; Times of -1 uses the
 * animation data's play count.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class PlayOnShow : MonoBehaviour
{
    public UnityArmatureComponent armature;
    public string animationName;
    private int randomIndex;

    public int Times = -1;

    void OnEnable()
    {
        // The int overload excludes the maximum, so three animations give indices 0 to 2.
        randomIndex = Random.Range(0, armature.animation.animationNames.Count);
        animationName = armature.animation.animationNames[randomIndex];

        armature.animation.Play(animationName, Times);
    }
}
