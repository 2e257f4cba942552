/*
 * Animates an on-screen hand that is positioned in screen coordinates. Init must run first, since
 * GetFarPosition reads the bounds it sets. Move tweens the hand to a target, Clicking repeats a
 * press animation, and Sliding repeats a press-drag-release gesture. Sliding can carry a
 * translucent cat clone made by CreateExampleCat. Each animation has a Stop method that kills its
 * tween and restores the hand's scale and overlay.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class TutorialHand : MonoBehaviour
{
	[SerializeField] private Transform simpleHandTransform;
	[SerializeField] private GameObject clickHandGameObject;

	private Sequence clickingSequence;

	private Sequence slidingSequence;

	private Tween moveTween;

	private Bounds cameraBounds;

	private Transform tempCat;

	public void Init()
	{
		// A visible orthographic view is 2 * orthographicSize tall, so 3 * size gives bounds 1.5
		// times the view. For example, size 5 on a 1920x1080 screen gives about 15 by 26.7 world
		// units centred on the camera.
		var height = Camera.main.orthographicSize * 3;
		var width = height * Screen.width / Screen.height;

		cameraBounds = new Bounds(Camera.main.transform.position, new Vector3(width, height));

		clickHandGameObject.SetActive(false);
	}

	public Vector3 GetFarPosition()
	{
		float x;
		float y;

		// Half the time this picks a point on the left or right edge with a random y, otherwise on
		// the top or bottom edge with a random x. Because the bounds are enlarged, the point lies
		// outside the view; it is returned in screen coordinates to match Move.
		if (UnityEngine.Random.value < 0.5f)
		{
			x = UnityEngine.Random.value < 0.5f ? cameraBounds.min.x : cameraBounds.max.x;
			y = UnityEngine.Random.Range(cameraBounds.min.y, cameraBounds.max.y);
		}
		else
		{
			x = UnityEngine.Random.Range(cameraBounds.min.x, cameraBounds.max.x);
			y = UnityEngine.Random.value < 0.5f ? cameraBounds.min.y : cameraBounds.max.y;
		}

		return Camera.main.WorldToScreenPoint(new Vector3(x, y));
	}

	public void CreateExampleCat(Transform cat)
	{
		// The clone keeps its sprites but loses its gameplay components, and Destroy takes effect
		// at the end of the frame. It stays hidden until Sliding shows it during the press.
		tempCat = Instantiate(cat, cat.parent);

		Destroy(tempCat.GetComponentInChildren<Cat>());
		Destroy(tempCat.GetComponentInChildren<Rigidbody2D>());
		Destroy(tempCat.GetComponentInChildren<CircleCollider2D>());
		Destroy(tempCat.GetComponentInChildren<CatTapDragLogic>());
		Destroy(tempCat.GetComponentInChildren<CatsRenderingLogic>());

		var catGroup = tempCat.gameObject.AddComponent<SpriteGroup>();

		catGroup.SetOrder(10000, true);

		var spriteGroup = tempCat.gameObject.AddComponent<SpriteGroup>();
		spriteGroup.Alpha = 0.5f;

		tempCat.gameObject.SetActive(false);
	}

	public void Move(Vector3 position, float time, bool isWorldCoords = true, Action onComplete = null)
	{
		gameObject.SetActive(true);
		// Stopping both running animations first keeps an old tween from pulling the hand toward a
		// previous target.
		StopMove();
		StopClicking();

		var screenPos = position;

		if (isWorldCoords)
		{
			screenPos = Camera.main.WorldToScreenPoint(position);
		}

		moveTween = transform.DOMove(screenPos, time).OnComplete(() =>
		{
			if (onComplete != null) onComplete();
		});
	}

	public void StopMove()
	{
		if (moveTween == null)
			return;

		moveTween.Kill();
		moveTween = null;
	}

	public void Clicking(int times = -1, Action onComplete = null)
	{
		gameObject.SetActive(true);
		StopClicking();
		simpleHandTransform.localScale = Vector3.one;

		// With times -1 the sequence loops forever, so onComplete runs only for a finite count.
		// One cycle is 0.3 + 0.1 + 0.3 + 0.1 = 0.8 seconds, with the click overlay shown for the
		// 0.1 s after the press.
		clickingSequence = DOTween.Sequence().SetLoops(times).SetEase(Ease.Linear);

		clickingSequence.Append(simpleHandTransform.DOScale(0.7f, 0.3f).OnStepComplete(() => { clickHandGameObject.SetActive(true); }));
		clickingSequence.Append(DOVirtual.DelayedCall(0.1f, () => clickHandGameObject.SetActive(false)));
		clickingSequence.Append(simpleHandTransform.DOScale(1f, 0.3f));
		clickingSequence.AppendInterval(0.1f);

		clickingSequence.OnComplete(() =>
		{
			if (onComplete != null)
				onComplete();
		});
	}

	public void StopClicking()
	{
		if (clickingSequence == null)
			return;

		clickingSequence.Kill();
		clickingSequence = null;

		// Restores the released look in case the sequence was killed mid-press.
		simpleHandTransform.localScale = Vector3.one;
		clickHandGameObject.SetActive(false);
	}

	public void Sliding(Transform fromPosition, Transform toPosition, Func<Vector3> getFirstPosition, Func<Vector3> getSecondPosition)
	{
		var startFirstAnimation = new TweenCallback(() =>
		{
			clickHandGameObject.SetActive(true);

			if (tempCat != null)
				tempCat.gameObject.SetActive(true);
		});

		var finishFirstAnimation = new TweenCallback(() =>
		{
			clickHandGameObject.SetActive(false);

			if (tempCat != null)
				tempCat.gameObject.SetActive(false);
		});

		// Both tweens are paused and not auto-killed so the sequence can play, rewind and replay
		// them every cycle; the OnKill callback disposes of them.
		var toFirstPositionTween = transform.DOMove(getFirstPosition(), 0.3f).SetAutoKill(false).Pause();
		var toSecondPositionTween = transform.DOMove(getSecondPosition(), 1).SetAutoKill(false).Pause();

		// One cycle lasts 0.15 + 0.1 + 1.1 + 0.15 + 0.1 + 0.31 = 1.91 s. The one-second drag runs
		// inside the 1.1 s delay, and the 0.31 s tail covers the 0.3 s return to the first
		// position.
		slidingSequence = DOTween.Sequence().SetEase(Ease.Linear).SetAutoKill(false);

		slidingSequence.Append(simpleHandTransform.DOScale(0.7f, 0.15f).OnStepComplete(startFirstAnimation));
		slidingSequence.Append(DOVirtual.DelayedCall(0.1f, () =>
		{
			toSecondPositionTween.Play();
		}));
		slidingSequence.Append(DOVirtual.DelayedCall(1.1f, finishFirstAnimation));
		slidingSequence.Append(simpleHandTransform.DOScale(1f, 0.15f));
		slidingSequence.Append(DOVirtual.DelayedCall(0.1f, () =>
		{
			toSecondPositionTween.Rewind();

			toFirstPositionTween.Play();
		}));
		slidingSequence.AppendInterval(0.31f);
		// Each frame the example cat follows the hand. Any move tween that is playing is
		// retargeted to its getter's current value, so the gesture tracks targets that move.
		slidingSequence.OnUpdate(() =>
		{
			if (tempCat != null)
			{
				tempCat.position = Camera.main.ScreenToWorldPoint(transform.position + Vector3.up * 0.3f);
			}
			if (toFirstPositionTween.IsPlaying())
			{
				toFirstPositionTween.ChangeEndValue(getFirstPosition(), -1f, true).Play();
			}
			if (toSecondPositionTween.IsPlaying())
			{
				toSecondPositionTween.ChangeEndValue(getSecondPosition(), -1f, true).Play();
			}
		});
		// The sequence repeats by restarting itself on completion rather than through loops, so it
		// runs until StopSliding kills it.
		slidingSequence.OnComplete(() =>
		{
			toFirstPositionTween.Rewind();

			slidingSequence.Restart();
		});
		slidingSequence.OnKill(() =>
		{
			toFirstPositionTween.Kill();
			toSecondPositionTween.Kill();
		});
	}

	public void StopSliding()
	{
		if (tempCat != null)
		{
			// Removes the example cat together with the sliding gesture.
			Destroy(tempCat.gameObject);
		}

		simpleHandTransform.localScale = Vector3.one;
		clickHandGameObject.SetActive(false);

		// Killing the sequence runs its OnKill callback, which also kills the two move tweens.
		if (slidingSequence != null)
		{
			slidingSequence.Kill();
		}
	}
}
