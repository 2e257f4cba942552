/*
 * Runs the merge tutorial. It pauses the game, blocks the main canvas, spawns a capsule and guides
 * the hand to tap it once it lands. Opening it spawns a second capsule with the same guidance.
 * Opening that one makes the hand demonstrate dragging one cat onto the other. When the popup
 * count returns to zero it unpauses, raises finished and schedules four more capsules. Activation
 * always returns true.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;

public class MergeScenario : MonoBehaviour, ITutorialScenario
{
	public event Action<TypeTutorialScenario> TutorialScenarioStartedEvent;
	public event Action<TypeTutorialScenario> TutorialScenarioFinishedEvent;

	[SerializeField] private CatController catController;
	[SerializeField] private GameController gameController;
	[SerializeField] private CapsuleController capsuleController;
	[SerializeField] private GuiController guiController;
	[SerializeField] private TutorialHand tutorialHand;

	public TypeTutorialScenario GetTypeTutorialScenario => TypeTutorialScenario.Merge;

	public bool TryToActivateTutorialScenario()
	{
		gameController.SetPauseGame(true);
		guiController.SetBlockOfMainCanvas(true, true);
		gameController.CreateNewCapsule();
		// Index 0 is taken right after creation, relying on the newly created capsule being first
		// in the active list.
		Capsule firstCapsule = capsuleController.GetActiveCapsules()[0];

		firstCapsule.CapsuleOpenedEvent += OpenedTheFirstCapsule;
		// The hand is placed only after the capsule lands: it starts at the far position and moves
		// to 0.3 units above the capsule.
		firstCapsule.CapsuleFallenEvent += (capsule) =>
		{
			tutorialHand.transform.position = tutorialHand.GetFarPosition();
			tutorialHand.Move(firstCapsule.transform.position + Vector3.up * 0.3f, 1, true, () =>
			{
				tutorialHand.Clicking();
			});
		};

		Debug.Log("MergeScenario");
		return true;
	}

	private void OpenedTheFirstCapsule(Capsule calsule)
	{
		tutorialHand.StopMove();
		tutorialHand.StopClicking();
		
		// The hand retreats toward the far position while the second capsule falls; unlike the
		// first capsule, the landing handler below does not snap it there first.
		tutorialHand.Move(tutorialHand.GetFarPosition(), 0.6f);
	
		gameController.CreateNewCapsule();
		Capsule secondCapsule = capsuleController.GetActiveCapsules()[0];

		secondCapsule.CapsuleOpenedEvent += OpenedTheSecondCapsule;
		secondCapsule.CapsuleFallenEvent += (capsule) =>
		{
			tutorialHand.Move(secondCapsule.transform.position + Vector3.up * 0.3f, 1, true, () =>
			{
				tutorialHand.Clicking();
			});
		};
	}

	private void OpenedTheSecondCapsule(Capsule calsule)
	{
		tutorialHand.StopMove();
		tutorialHand.StopClicking();

		// Expects at least two active cats, one from each capsule; the hand drags from cats[1] to
		// cats[0].
		List<Cat> cats = catController.GetAllActiveCats();
		tutorialHand.CreateExampleCat(cats[1].transform);

		// Func so the screen positions are recomputed on each evaluation, following the cats if
		// they move; world points 0.3 units above each cat are converted to screen space.
		Func<Vector3> firstDestination = () => Camera.main.WorldToScreenPoint(cats[1].transform.position + Vector3.up * 0.3f);
		Func<Vector3> secondDestination = () => Camera.main.WorldToScreenPoint(cats[0].transform.position + Vector3.up * 0.3f);
		tutorialHand.Sliding(cats[1].transform, cats[0].transform, firstDestination, secondDestination);
		// When the merge produces a new cat, the slide demonstration stops and the hand is hidden.
		catController.CreatedNewCatEvent += () =>
		{
			tutorialHand.StopSliding();
			tutorialHand.gameObject.SetActive(false);
		};
		BasePopup.CountPopupsChangedEvent += ClosedPopupNewCat;
	}

	private void ClosedPopupNewCat(int countPopups)
	{
		// Intermediate changes are ignored; only a count of 0, e.g. after the new-cat popup
		// closes, ends the tutorial.
		if (countPopups != 0)
		{
			return;
		}

		BasePopup.CountPopupsChangedEvent -= ClosedPopupNewCat;
		gameController.SetPauseGame(false);

		TweenCallback addCapsule = () => { gameController.CreateNewCapsule(); };

		// Finished is raised before the capsule calls are scheduled, and the event is cleared so
		// it fires only once.
		TutorialScenarioFinishedEvent?.Invoke(GetTypeTutorialScenario);
		TutorialScenarioFinishedEvent = null;

		// Each delay counts from this moment, not from the previous call: capsules appear at 1, 2,
		// 5 and 9 seconds.
		DOVirtual.DelayedCall(1.0f, addCapsule);
		DOVirtual.DelayedCall(2.0f, addCapsule);
		DOVirtual.DelayedCall(5.0f, addCapsule);
		DOVirtual.DelayedCall(9.0f, addCapsule);
	}
}
