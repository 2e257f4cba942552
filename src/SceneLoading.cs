/*
 * Loads the configured scene in the background while showing a timed fake progress percentage,
 * then shows the banner unless ads are disabled and lets the new scene activate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Dordevel;

public class SceneLoading : MonoBehaviour
{

    public Text loadingText;
    public Image loadingImage;
    public string scene;

    public float FakeTimeLoad;

    IEnumerator Start()
    {
        yield return LoadLevelWithProgress(scene);
    }

    IEnumerator LoadLevelWithProgress(string level)
    {
        var async = SceneManager.LoadSceneAsync(level);
        // Holds the loaded scene back from activating until the fake progress and banner step are
        // done.
        async.allowSceneActivation = false;

        yield return FakeLoad();
        Debug.LogFormat("PlayerData.PlayerResourcesData = {0}", PlayerData.PlayerResourcesData);
        Debug.LogFormat("Dordevel.DordevelLocator.getPlugin() = {0}", DordevelLocator.getPlugin());

        if (!PlayerData.PlayerResourcesData.NoAds)
        {
            DordevelLocator.getPlugin().ShowBanner();
        }
        async.allowSceneActivation = true;
        while (!async.isDone) {
            yield return null;
        }
    }

    IEnumerator FakeLoad()
    {
        float time = FakeTimeLoad;
        var fixedTime = new WaitForFixedUpdate();
        while (time > 0)
        {
            time -= Time.fixedDeltaTime;
            if (time <= 0)
                time = 0;

            // Percent of FakeTimeLoad elapsed, counted in fixed-step ticks: with 2 seconds and a
            // 0.02 step the first tick shows 1%.
            loadingText.text = Localizator.Translate("loading", SystemLanguage.Unknown) + Mathf.Round(((FakeTimeLoad - time) / FakeTimeLoad) * 100) + "%";
            yield return fixedTime;
        }
    }
}
