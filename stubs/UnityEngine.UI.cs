// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events) and scene loading
// (UnityEngine.SceneManagement).
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();

        /// <summary>
        /// A click as the event system delivers it: only to an enabled button on an active object.
        /// </summary>
        public void Press()
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                onClick.Invoke();
            }
        }
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class RectOffset
    {
        public int top;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects() => GameObject.scene.Where(o => o.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        private static readonly Scene active = new Scene { name = "Untitled" };

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Destroys every object of the scene and makes name the active scene.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (var root in active.GetRootGameObjects())
            {
                Object.Destroy(root);
            }
            active.name = name;
            Debug.Log("[scene] " + name);
        }
    }
}
