/*
 * Moves a spark from a cat to the progress bar along a curved path, adds a merge and passes itself
 * to KillMeAction at the end. Init caches the transform that the tweens use.
 */
using System;

using UnityEngine;

using DG.Tweening;

public class Spark : MonoBehaviour 
{
    public Transform GetTransform
    {
        get
        {
            // Before Init the live transform is returned, so callers get a valid transform either
            // way.
            return myTransform == null ? transform : myTransform;
        }
    }
    private Transform myTransform;

    public Action<Spark> KillMeAction;
    private Vector3[] path;

    public void Init()
    {
        myTransform = transform;
    }

    public void StartMoveFromCatAndJumpToProgress(Vector3 positionFromCat, float time)
    {
        GeneratePath(positionFromCat);
        var sequence = DOTween.Sequence();
        // Both phases scale from time, e.g. time = 0.6 gives a 0.4 s move to the cat point and
        // then a 0.6 s path flight, 1 s in all, each with a random spin.
        sequence.Append(myTransform.DOMove(positionFromCat, time / 1.5f).SetEase(Ease.OutCubic));
        sequence.Join(myTransform.DOLocalRotate(Vector3.zero.SetZ(UnityEngine.Random.Range(-1000f, 1000f)), time / 1.5f, RotateMode.FastBeyond360));
        sequence.Append(myTransform.DOPath(path, time, PathType.CatmullRom, PathMode.Ignore, 10));
        sequence.Join(myTransform.DOLocalRotate(Vector3.zero.SetZ(UnityEngine.Random.Range(-1000f, 1000f)), time, RotateMode.FastBeyond360));
        // KillMeAction is called without a null check, so it has to be set before the sequence
        // ends.
        sequence.OnComplete(() => { MergeScaleController.AddMerge(); path = null; KillMeAction(this); });
    }

    private void GeneratePath(Vector3 startPosition)
    {
        // The Vector2 converts with z = 0, so the bend is up to 0.5 units in x and y only.
        Vector3 randomOffset = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * 0.5f;
        path = new Vector3[3];
        path[0] = startPosition;
        // The middle point is halfway between start and the progress bar plus the random offset,
        // which bends the CatmullRom curve.
        path[1] = (GuiController.Instance.MainGameWindow.GetProgressPosition + startPosition) / 2f + randomOffset;
        path[2] = GuiController.Instance.MainGameWindow.GetProgressPosition;
    }
}
