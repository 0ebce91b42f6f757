/*
 * Manages screens as a stack of contexts, each naming a view prefab by its Resources path. Push
 * pauses the current top view, then finds or instantiates the view for the new context. InitOnce
 * runs only when a view is built, and OnEnter runs on every push. Pop sends OnExit to the removed
 * context's view and OnResume to the one beneath it. Views are cached by path, so contexts with
 * the same path share one view until it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 界面预制体在 Resources 下的路径
    /// </summary>
    public class UIType
    {
        public string Path;

        public UIType(string path)
        {
            Path = path;
        }
    }

    public class BaseContext
    {
        public UIType ViewType;

        public BaseContext(UIType viewType)
        {
            ViewType = viewType;
        }
    }

    public class BaseView : MonoBehaviour
    {
        public virtual void InitOnce(BaseContext context)
        {
        }

        public virtual void OnEnter(BaseContext context)
        {
        }

        public virtual void OnExit(BaseContext context)
        {
        }

        public virtual void OnPause(BaseContext context)
        {
        }

        public virtual void OnResume(BaseContext context)
        {
        }
    }

    public class Singleton<T> where T : new()
    {
        private static T instance;

        /// <summary>
        /// The first read creates the single T with its parameterless constructor; later reads
        /// return that same object, so state persists for the whole process.
        /// </summary>
        public static T Instance => instance ??= new T();
    }

    /// <summary>
    /// 界面栈
    /// </summary>
    public class ContextManager
    {
        private readonly Stack<BaseContext> contexts = new Stack<BaseContext>();
        private readonly Dictionary<string, BaseView> views = new Dictionary<string, BaseView>();

        /// <summary>
        /// The live view of the context's UIType, or null once it was destroyed.
        /// </summary>
        private BaseView GetView(BaseContext context) =>
            views.TryGetValue(context.ViewType.Path, out var view) && view != null ? view : null;

        public void Push(BaseContext nextContext)
        {
            if (contexts.Count > 0)
            {
                // Pausing before the push matters because Peek still returns the old top at this
                // point.
                GetView(contexts.Peek())?.OnPause(contexts.Peek());
            }
            contexts.Push(nextContext);
            var view = GetView(nextContext);
            if (view == null)
            {
                // Each build loads and instantiates the prefab afresh as a new root object, then
                // caches it by path before InitOnce runs.
                view = Object.Instantiate(Resources.Load<GameObject>(nextContext.ViewType.Path)).GetComponent<BaseView>();
                views[nextContext.ViewType.Path] = view;
                view.InitOnce(nextContext);
            }
            view.OnEnter(nextContext);
        }

        public void Pop()
        {
            // Stack.Pop throws InvalidOperationException on an empty stack, so Pop needs a
            // matching Push first.
            var context = contexts.Pop();
            // The view only gets OnExit here; hiding or destroying it is left to the view.
            GetView(context)?.OnExit(context);
            if (contexts.Count > 0)
            {
                GetView(contexts.Peek())?.OnResume(contexts.Peek());
            }
        }
    }
}
