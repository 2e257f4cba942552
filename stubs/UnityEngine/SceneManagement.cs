// Stand-in for UnityEngine.SceneManagement (SceneManager) and AsyncOperation: scenes are the
// builders registered with EngineLoop; a load switches at the start of the next frame once allowed.
using System;
using UnityEngine;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;

        public bool isDone { get; private set; }

        internal void Finish()
        {
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineLoop.RequestLoad(null, sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return EngineLoop.RequestLoad(sceneName, -1);
        }
    }
}
