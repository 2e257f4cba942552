/*
 * Plays a one-shot merge cloud animation at a local position and scale, then hides it and hands
 * itself back through CloudShowedAction. Init caches the transform and the skeleton's renderer and
 * must run before Show.
 */
using System;

using UnityEngine;

using Spine;
using Spine.Unity;

using DG.Tweening;

public class MergeCloudObjectScript : MonoBehaviour
{
    public Action<MergeCloudObjectScript> CloudShowedAction;

    [SerializeField]
    private SkeletonAnimation skeletonAnimationOfDiamond;

    private MeshRenderer meshRenderer;
    private Transform myTransform;

    public void Init()
    {
        myTransform = transform;
        meshRenderer = skeletonAnimationOfDiamond.GetComponent<MeshRenderer>();
    }

    public void Show(Vector3 position, Vector3 scale)
    {
        myTransform.localPosition = position;
        myTransform.localScale = scale;
        skeletonAnimationOfDiamond.state.ClearTrack(0);
        skeletonAnimationOfDiamond.state.SetAnimation(0, "expl", false);
        // The renderer is turned on a moment after the animation restarts; Reset then hides it
        // after a fixed 0.5 s, however long the animation is.
        DOVirtual.DelayedCall(0.01f, () =>
        {
            meshRenderer.enabled = true;
        });
        DOVirtual.DelayedCall(0.5f, Reset);
    }

    private void Reset()
    {
        meshRenderer.enabled = false;
        if (CloudShowedAction != null)
        {
            CloudShowedAction(this);
        }
    }
}
