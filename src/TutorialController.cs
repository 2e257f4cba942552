/*
 * Starts tutorial scenarios found on child components in enum order, tracks the active one and
 * records each finished one in player progress. CanStartNormalGame starts a scenario. When that
 * scenario reports finished, the next unpassed one is tried, and once all are passed the static
 * TutorialFinishedEvent fires.
 */
using System;
using System.Linq;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	private static TutorialController instance;

	public static event Action TutorialFinishedEvent;

	[SerializeField] private TutorialHand tutorialHand;

	private TypeTutorialScenario activeTutorialScenario;

	private TypeTutorialScenario[] allTutorialScenarios;

	private ITutorialScenario[] tutorialScenarios;

	public static TutorialController Instance
	{
		get { return instance; }
	}

	public void Init()
	{
		instance = this;
		// Skips the first value Enum.GetValues returns, so that value is neither counted by
		// IsTutorialPass nor ever started.
		allTutorialScenarios = Enum.GetValues(typeof(TypeTutorialScenario)).Cast<TypeTutorialScenario>().Skip(1).ToArray();
		tutorialScenarios = GetComponentsInChildren<ITutorialScenario>();
		tutorialHand.Init();
	}

	public bool CanStartNormalGame()
	{
		if (IsTutorialPass())
			return true;

		foreach (var scenario in allTutorialScenarios)
		{
			if (PlayerData.PlayerProgressData.IsTypeTutorialScenarioPassed(scenario))
				continue;

			// Only the first unpassed scenario is tried. With A passed and B not, B is attempted:
			// the method returns false if B started, and true if B has no component or did not
			// start.
			return !TryStartScenario(scenario);
		}

		return true;
	}

	public bool IsTutorialPass()
	{
		return PlayerData.PlayerProgressData.GetCountPassedTutorialScenarios() == allTutorialScenarios.Length;
	}

	public bool IsTutorialActive()
	{
		return !(activeTutorialScenario == TypeTutorialScenario.None);
	}

	public TypeTutorialScenario GetActiveTypeTutorialScenario
	{
		get { return activeTutorialScenario; }
	}

	private bool TryStartScenario(TypeTutorialScenario scenario)
	{
		var startedScenario = tutorialScenarios.FirstOrDefault(x => x.GetTypeTutorialScenario == scenario);

		if (startedScenario == null)
			return false;

		// Handlers are attached before activation because a scenario may raise both events inside
		// TryToActivateTutorialScenario. They stay attached when it returns false, so a deferred
		// start still reaches TutorialScenarioStarted.
		startedScenario.TutorialScenarioStartedEvent += TutorialScenarioStarted;
		startedScenario.TutorialScenarioFinishedEvent += TutorialScenarioFinished;

		activeTutorialScenario = scenario;

		var result = startedScenario.TryToActivateTutorialScenario();

		if (!result)
			activeTutorialScenario = TypeTutorialScenario.None;

		return result;
	}

	private void TutorialScenarioFinished(TypeTutorialScenario scenario)
	{
		PlayerData.PlayerProgressData.SetTypeTutorialScenarioAsPass(scenario);
		activeTutorialScenario = TypeTutorialScenario.None;
		PlayerData.Save();
		Analitics.TutorialScenarioPassed(scenario);
		Debug.Log(scenario + " Finished!");

		if (!IsTutorialPass())
		{
			// Chains straight into the next unpassed scenario, so one finish can start the
			// following step in the same call.
			CanStartNormalGame();
		}
		else if (TutorialFinishedEvent != null)
		{
			TutorialFinishedEvent();
		}
	}

	private void TutorialScenarioStarted(TypeTutorialScenario scenario)
	{
		PlayerData.Save();
		Debug.Log(scenario);
		activeTutorialScenario = scenario;
	}
}
