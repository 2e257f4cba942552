// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene) and AsyncOperation: scenes are the
// builders registered with EngineLoop; a load switches at the start of the next frame once allowed.
using System;
using UnityEngine;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public int priority;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }

        public bool isLoaded
        {
            get { return name != null; }
        }

        public bool IsValid()
        {
            return name != null;
        }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineLoop.RequestLoad(sceneName, -1);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            EngineLoop.RequestLoad(null, sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return EngineLoop.RequestLoad(sceneName, -1);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return EngineLoop.RequestLoad(null, sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineLoop.ActiveSceneName, buildIndex = EngineLoop.ActiveSceneIndex };
        }
    }
}
