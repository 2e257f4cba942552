/*
 * Builds the breathing loop on the first unpause, then only pauses and resumes it; the loop is
 * killed when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The capsule's bubble: it breathes gently while the capsule waits to be opened.
/// </summary>
public class ConversionButton : MonoBehaviour
{
    [SerializeField]
    private float breathScale = 1.06f;
    [SerializeField]
    private float breathTime = 0.8f;

    private Sequence breathing;

    public void SetPause(bool value)
    {
        // Pausing before the loop exists does nothing.
        if (value)
        {
            if (breathing != null)
            {
                breathing.Pause();
            }
            return;
        }

        if (breathing == null)
        {
            // The scale at the first unpause is the rest size: with defaults, 1 grows to 1.06 and
            // back, 1.6 s per loop.
            Vector3 baseScale = transform.localScale;
            breathing = DOTween.Sequence();
            breathing.Append(transform.DOScale(baseScale * breathScale, breathTime).SetEase(Ease.InSine))
                .Append(transform.DOScale(baseScale, breathTime).SetEase(Ease.InSine))
                .SetLoops(-1, LoopType.Restart);
        }

        breathing.Play();
    }

    private void OnDestroy()
    {
        if (breathing != null)
        {
            breathing.Kill();
        }
    }
}
