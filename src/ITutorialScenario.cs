using System;

public interface ITutorialScenario
{
    event Action<TypeTutorialScenario> TutorialScenarioStartedEvent;
    event Action<TypeTutorialScenario> TutorialScenarioFinishedEvent;

    TypeTutorialScenario GetTypeTutorialScenario { get; }

    /// <summary>
    /// True when the scenario started now; false when it waits (e.g. for popups to close).
    /// </summary>
    bool TryToActivateTutorialScenario();
}
