// Stand-in for Unity's SceneManager and Scene (UnityEngine.SceneManagement): scenes are Host.AddScene build actions.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }

        public static void LoadScene(string sceneName)
        {
            // An unknown name is silently ignored here; Unity logs an error for it.
            if (Engine.HasScene(sceneName)) Engine.pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Engine.HasScene(sceneName)) return null;
            AsyncOperation op = new AsyncOperation { m_Scene = sceneName };
            Engine.loads.Add(op);
            return op;
        }
    }
}
