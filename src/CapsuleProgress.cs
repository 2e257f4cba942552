/*
 * Shows capsule creation progress as a fill and a countdown, and plays a short effect that swaps
 * the previous creation time for the new one after the CreatingCapsuleTime improvement is
 * upgraded.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CapsuleProgress : MonoBehaviour
{
    #region Serializable fields

    [SerializeField]
    private GameObject fullTextImage;
    [SerializeField]
    private Image filledCapsule;
    [SerializeField]
    private Image shineImage;
    [SerializeField]
    private Text timeTextImage;
    [SerializeField]
    private GameObject timerGameObject;
    [SerializeField]
    private Text timerText;

    #endregion

    #region Public methods

    /// <summary>
    /// The timer shows the seconds left, rounded up. With amount 0.25 and fullTime 10, (1 - 0.25) *
    /// 10 = 7.5, which displays as 8.
    /// </summary>
    public void SetFillAmmount(float amount, float fullTime)
    {
        filledCapsule.fillAmount = amount;
        timerText.text = string.Format("{0}", Mathf.CeilToInt((1.0f - amount) * fullTime));
    }

    /// <summary>
    /// The full label and the timer are never visible together.
    /// </summary>
    public void SetFullImage(bool value)
    {
        fullTextImage.SetActive(value);
        timerGameObject.SetActive(!value);
    }

    #endregion

    [ContextMenu("ShowAnim")]
    public void ShowAnimation()
    {
        // Looks up the value at the level below the current one for the starting text and the
        // value at the current level for the final text; each is cast to int and given an "s"
        // suffix.
        string was = string.Format("{0}s", (int)ImprovementsDB.GetImprovementLevelInfo(TypeImprovement.CreatingCapsuleTime,
            PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.CreatingCapsuleTime).Level - 1).Value);

        string became = string.Format("{0}s", (int)ImprovementsDB.GetImprovementLevelInfo(TypeImprovement.CreatingCapsuleTime,
            PlayerData.PlayerProgressData.GetImprovementData(TypeImprovement.CreatingCapsuleTime).Level).Value);

        var timebase = 0.7f;

        // Alpha and scale start near zero, so the fade and scale tweens below grow the shine and
        // text from invisible.
        shineImage.color = shineImage.color.SetAlpha(0.0f);
        shineImage.gameObject.SetActive(true);

        timeTextImage.gameObject.SetActive(true);
        timeTextImage.text = was;

        timeTextImage.transform.localScale = Vector3.one * 0.1f;
        timeTextImage.color = timeTextImage.color.SetAlpha(0.0f);

        // Spins once every 2.1 s with no end; only the sequence's OnComplete kills it.
        var shineRotation = shineImage.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -360.0f), timebase * 3.0f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);

        // With timebase 0.7 the sequence runs 0.7 s shine in, a 0.47 s pause, 0.7 s text in, a
        // 1.05 s hold, 0.7 s text out, a 0.47 s pause and 0.7 s shine out, about 4.8 s in all.
        var sequnce = DOTween.Sequence();

        sequnce.Append(shineImage.DOFade(1.0f, timebase));

        sequnce.AppendInterval(timebase / 1.5f);

        sequnce.Append(timeTextImage.DOFade(1.0f, timebase).SetEase(Ease.InOutQuint));
        // The text switches to the new value only once it is fully shown.
        sequnce.Join(timeTextImage.transform.DOScale(1.0f, timebase).SetEase(Ease.InOutQuint).OnComplete(() => timeTextImage.text = became));

        sequnce.AppendInterval(timebase * 1.5f);

        sequnce.Append(timeTextImage.DOFade(0.0f, timebase).SetEase(Ease.InOutQuint));
        sequnce.Join(timeTextImage.transform.DOScale(0.1f, timebase));

        sequnce.AppendInterval(timebase / 1.5f);

        sequnce.Append(shineImage.DOFade(0.0f, timebase));

        sequnce.OnComplete(() =>
        {
            shineRotation.Kill();
            shineImage.gameObject.SetActive(false);
            timeTextImage.gameObject.SetActive(false);
        });
    }
}
