// Stand-in for Unity's scene loading (namespace UnityEngine.SceneManagement): the scene named is
// built, at the start of the next frame, by the builder that the host registered in Engine.scenes.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Console.WriteLine("LoadScene " + sceneName);
            Engine.next = sceneName;
        }
    }
}
