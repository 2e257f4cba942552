/*
 * Drives two stacked fill images, a plain one and a shine one, either instantly or through a
 * DOTween sequence that can also flash the shine. It runs in edit mode, and OnValidate reapplies
 * the debug value so the bar previews in the editor.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
	#region Public

	[SerializeField] 
	private Image fillImage;

	[SerializeField]
	private Image shineFillImage;

	[Header("Debug values")]
	[SerializeField] 
	[Range(0f, 1f)]
	private float value;

	[SerializeField]
	private bool showShineFill;

	[SerializeField]
	[Range(0f, 1f)]
	private float shineAlpha;

	#endregion

	public void SetFillAmount(float targetAmount)
	{
		shineFillImage.fillAmount = targetAmount;
		fillImage.fillAmount = targetAmount;
		value = targetAmount;
		// The shine layer is hidden whenever the fill is set directly.
		shineFillImage.color = shineFillImage.color.SetAlpha(0);
	}

	public void StartFilling(float targetAmount, float time, bool withShine, System.Action callBack = null)
	{
		
		// A fill still running completes first, so it cannot end the new one.
		StopFilling();
		// When the whole sequence ends, the bar snaps to the target, which also hides the shine,
		// and the handle is cleared so StopFilling has nothing left to kill.
		filling = DOTween.Sequence().OnComplete(()=>
		{
			SetFillAmount(targetAmount);
			filling = null;
		});

		filling.Append(fillImage.DOFillAmount(targetAmount, time));
		filling.Join(shineFillImage.DOFillAmount(targetAmount, time).OnComplete(() =>
		{
			// The callback is attached to the shine fill tween, so it fires when that fill reaches
			// the target.
			if (callBack != null)
			{
				callBack();
			}
		}));

		if (!withShine)
		{
			return;
		}
		// Example with time 1: the shine fades in over 0 to 0.5 s and fades back out over 0.5 to 1
		// s, alongside the fill.
		filling.Join(shineFillImage.DOFade(1, time/2));
		filling.Join(shineFillImage.DOFade(0, time/2).SetDelay(time/2));
	}

	public void StopFilling()
	{
		if (filling!=null)
		{
			filling.Kill(true);
		}

		filling = null;
	}

	#region Private

	private Sequence filling;

	private void OnValidate()
	{
		SetFillAmount(value);
	}

	#endregion
}
