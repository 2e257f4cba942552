/*
 * Runs a short "magnet" effect that pulls a set of cats and capsules into a spinning hole and then
 * restores them, plus an "anti-magnet" effect that throws the cats back out with clouds and
 * sparks. Callers hand over the objects with SetCatsInMagnetZone and SetCapsulesInMagnetZone,
 * which reparent them under magnetParent. StartMagnetProcess or StartAntiMagnetProcess then builds
 * a DOTween sequence. While the magnet runs, LateUpdate spins magnetParent so its children orbit.
 * When the sequence completes, each object goes back to its remembered parent and
 * StepMagnetProcessEvent fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class OldMagnetController : MonoBehaviour
{
    /// <summary>
    /// Raised from each sequence's OnComplete, once the objects are back under their original
    /// parents.
    /// </summary>
    public event Action StepMagnetProcessEvent;

    [SerializeField] private Transform magnetParent;
        
    [SerializeField] private SkeletonAnimation skeletonAnimationHole;

    [SerializeField] private SoundName magnetSound;

    /// <summary>
    /// Parent that every cat is returned to, taken from the first cat in the list; an empty list
    /// leaves the previous value.
    /// </summary>
    private Transform catsParent;
    private List<Cat> catsInMagnetZone;
    private Transform capsulesParent;
    private List<Capsule> capsulesInMagnetZone;

    private Sequence magnetProcess;

    [SerializeField] private float speed = 10f;
    /// <summary>
    /// Scaled in LateUpdate by speed / 10, so at speed 5 the parent turns -180 degrees per second.
    /// </summary>
    private Vector3 fullRotatedAngle = new Vector3(0f, 0f, -360f);

    private bool magnetActivated = false;

    public void Init()
    {
        // Each time the zone is recalculated, the hole and the rotating parent are moved to its
        // center, so pulled objects converge there.
        CatsLifeZone.LifeZoneCalculatedEvent += () =>
        {
            skeletonAnimationHole.transform.localPosition = magnetParent.localPosition = CatsLifeZone.GetCenterOfZone;
        };
    }

    public void SetCatsInMagnetZone(List<Cat> cats)
    {
        catsInMagnetZone = cats;
        // All cats are assumed to share the first cat's parent.
        if(cats.Count > 0)
               catsParent = cats[0].transform.parent;
        for(int i = 0; i < catsInMagnetZone.Count; i++)
        {
            catsInMagnetZone[i].transform.SetParent(magnetParent);
        }
    }

    public void SetCapsulesInMagnetZone(List<Capsule> capsules)
    {
        capsulesInMagnetZone = capsules;
        if(capsules.Count > 0)
            capsulesParent = capsules[0].transform.parent;
        for(int i = 0; i < capsulesInMagnetZone.Count; i++)
        {
            capsulesInMagnetZone[i].transform.SetParent(magnetParent);
        }
    }

    private void ResetCats()
    {
        for(int i = 0; i < catsInMagnetZone.Count; i++)
        {
            catsInMagnetZone[i].transform.SetParent(catsParent);
        }
        // Only the cat list is cleared, so SetCatsInMagnetZone must be called again before the
        // next process.
        catsInMagnetZone = null;
    }

    private void ResetCapsules()
    {
        for(int i = 0; i < capsulesInMagnetZone.Count; i++)
        {
            capsulesInMagnetZone[i].transform.SetParent(capsulesParent);
        }
    }

    public void StartMagnetProcess()
    {
        SoundController.Play2D(magnetSound);

        magnetActivated = true;
        skeletonAnimationHole.gameObject.SetActive(true);
        skeletonAnimationHole.state.ClearTracks();
        skeletonAnimationHole.state.SetAnimation(0, "hole", false);

        // Speed ramps 0→5 over 0.3 s, objects move for 0.6 s, then speed ramps 5→0 over 0.3 s, for
        // 1.2 s in total.
        float lowChangeSpeed = 0.3F;
        float moveDuration = 0.6f;

        magnetProcess = DOTween.Sequence().OnComplete(() => {
            magnetActivated = false;
            ResetCats();
            ResetCapsules();

            StepMagnetProcessEvent?.Invoke();
        });

        magnetProcess.Append(DOVirtual.Float(0f, 5, lowChangeSpeed, (float value) =>
        {
            speed = value;
        }));

        // Joined tweens start alongside this empty 0.6 s delay, so every move and shrink runs
        // during it rather than after the ramp-up.
        magnetProcess.Append(DOVirtual.DelayedCall(moveDuration, () => { }));

        for (int i = 0; i < catsInMagnetZone.Count; i++)
        {
            // Hide timing 0.3 + 0.6 = 0.9 s covers the ramp-up and the move, leaving the
            // ramp-down.
            catsInMagnetZone[i].HideCat(lowChangeSpeed + moveDuration);
            // Local zero is the center of magnetParent, which is the hole position.
            magnetProcess.Join(catsInMagnetZone[i].transform.DOLocalMove(Vector3.zero, moveDuration));
            magnetProcess.Join(catsInMagnetZone[i].transform.DOScale(Vector3.one * 0.1f, moveDuration));
        }

        for (int i = 0; i < capsulesInMagnetZone.Count; i++)
        {
            capsulesInMagnetZone[i].HideCapsule(lowChangeSpeed + moveDuration);
            magnetProcess.Join(capsulesInMagnetZone[i].transform.DOLocalMove(Vector3.zero, moveDuration));
            magnetProcess.Join(capsulesInMagnetZone[i].transform.DOScale(Vector3.one * 0.1f, moveDuration));
        }

        magnetProcess.Append(DOVirtual.Float(5, 0, lowChangeSpeed, (float value) =>
        {
            speed = value;
        }));
    }

    public void StartAntiMagnetProcess(int countMerge)
    {
        skeletonAnimationHole.gameObject.SetActive(false);
        magnetProcess = DOTween.Sequence().OnComplete(() => {
            ResetCats();
            StepMagnetProcessEvent?.Invoke();
        });

        magnetProcess.Append(DOVirtual.DelayedCall(0.3f, () => { }));

        // Cats are snapped to the zone center and each jumps to a random point within the same 0.3
        // s as the joined delay.
        for (int i = 0; i < catsInMagnetZone.Count; i++)
        {
            catsInMagnetZone[i].transform.position = CatsLifeZone.GetCenterOfZone;

            magnetProcess.Join(catsInMagnetZone[i].transform.DOJump(CatsLifeZone.GetRandomVector2, 1f, 1, 0.3f));

            MergeCloudObjectScript cloud = MergeCloudObjectsPool.GetMergeCloud();
            cloud.Show(CatsLifeZone.GetRandomVector2 * 0.2f, UnityEngine.Random.Range(0.6f,1f) * Vector3.one);
        }

        for(int i = 0; i < countMerge; i++)
        {
            Spark spark = SparkObjectPool.GetSpark();

            // Skips a null spark from the pool, so fewer than countMerge sparks may appear.
            if (spark == null)
                continue;

            spark.GetTransform.position = CatsLifeZone.GetCenterOfZone;
            // Targets a random point in a 4 × 4 square around the zone center, reached in 0.7 s.
            spark.StartMoveFromCatAndJumpToProgress(new Vector2(UnityEngine.Random.Range(CatsLifeZone.GetCenterOfZone.x - 2f, CatsLifeZone.GetCenterOfZone.x + 2f),
                UnityEngine.Random.Range(CatsLifeZone.GetCenterOfZone.y - 2f, CatsLifeZone.GetCenterOfZone.y + 2f)), 0.7f);
        }
    }

    private void LateUpdate()
    {
        if (!magnetActivated)
            return;

        // Rotation is driven here rather than by a tween, so the speed ramps change it smoothly.
        magnetParent.localEulerAngles += fullRotatedAngle * speed * Time.deltaTime / 10f;

        for (int i = 0; i < catsInMagnetZone.Count; i++)
        {
            // Resets world rotation after the parent turns, so objects orbit without spinning
            // themselves.
            catsInMagnetZone[i].transform.rotation = Quaternion.identity;
        }

        for (int i = 0; i < capsulesInMagnetZone.Count; i++)
        {
            capsulesInMagnetZone[i].transform.rotation = Quaternion.identity;
        }
    }
}
