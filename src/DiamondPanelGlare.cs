/*
 * StartGlaring builds one looping sweep and StopGlaring kills it and restores the glare; a
 * repeated start or stop is ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shine that sweeps over the diamond panel again and again while no popup is open.
/// </summary>
public class DiamondPanelGlare : MonoBehaviour
{
    [SerializeField]
    private Image glareImage;
    [SerializeField]
    private float sweepDistance = 150f;
    [SerializeField]
    private float sweepTime = 0.6f;
    [SerializeField]
    private float pauseBetweenGlares = 4f;

    private Sequence glaring;
    private float startX;

    public void StartGlaring()
    {
        if (glaring != null)
        {
            return;
        }

        Transform glare = glareImage.transform;
        // Remembered so StopGlaring can put the glare back.
        startX = glare.localPosition.x;
        glare.localPosition = glare.localPosition.SetX(startX - sweepDistance);
        glareImage.gameObject.SetActive(true);

        glaring = DOTween.Sequence();
        // Each loop waits, then sweeps from startX - distance to startX + distance: with defaults,
        // 4 s then 300 units in 0.6 s. Restart jumps back to the left edge.
        glaring.AppendInterval(pauseBetweenGlares)
            .Append(glare.DOLocalMoveX(startX + sweepDistance, sweepTime).SetEase(Ease.InSine))
            .SetLoops(-1, LoopType.Restart);
    }

    public void StopGlaring()
    {
        if (glaring == null)
        {
            return;
        }

        glaring.Kill();
        glaring = null;
        // Returns the glare to where it was before StartGlaring.
        glareImage.transform.localPosition = glareImage.transform.localPosition.SetX(startX);
        glareImage.gameObject.SetActive(false);
    }
}
