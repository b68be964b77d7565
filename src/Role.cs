/*
 * Plays idle, walk or run clips on the first MeshAnimator under this object, looking it up again
 * on every call. The clip prefix is the first child's name up to its first underscore, so a child
 * named Knight_01 gives Knight_Run; with no children the bare clip name is used.
 */
using FSG.MeshAnimator;
using UnityEngine;

public class Role : UpdateBehaviour
{
    public MeshAnimator meshAnimator;

    private string GetAnimName()
    {
        // A child name without an underscore is used whole as the prefix.
        return transform.childCount > 0 ? transform.GetChild(0).name.Split('_')[0] : string.Empty;
    }

    public void PlayAnimIdle()
    {
        var animName = GetAnimName();
        var idle = string.IsNullOrEmpty(animName) ? "Idle" : animName + "_Idle";
        meshAnimator = transform.GetComponentInChildren<MeshAnimator>();
        if (meshAnimator) meshAnimator.Play(idle);
    }

    public void PlayAnimWalk()
    {
        var animName = GetAnimName();
        var walk = string.IsNullOrEmpty(animName) ? "Walk" : animName + "_Walk";
        meshAnimator = transform.GetComponentInChildren<MeshAnimator>();
        if (meshAnimator) meshAnimator.Play(walk);
    }

    public void PlayAnimRun()
    {
        var animName = GetAnimName();
        var run = string.IsNullOrEmpty(animName) ? "Run" : animName + "_Run";
        meshAnimator = transform.GetComponentInChildren<MeshAnimator>();
        if (meshAnimator) meshAnimator.Play(run);
    }
}
