// Stand-in for the maker's ApplicationContextComponent (DalleMex.Common): builds, initialises, ticks and disposes the contexts.
using System.Collections.Generic;

namespace DalleMex.Common
{
    public abstract class ApplicationContextComponent : UnityEngine.MonoBehaviour
    {
        private static ApplicationContextComponent _current;

        private readonly List<IModuleContext> _contexts = new List<IModuleContext>();

        /// <summary>
        /// The running application; null when there is none or it was destroyed.
        /// </summary>
        public static ApplicationContextComponent Current => _current != null ? _current : null;

        /// <summary>
        /// Called once from Awake. Each context is listed as soon as it is built, so a later
        /// context's constructor can already get an earlier one.
        /// </summary>
        protected abstract IEnumerable<IModuleContext> CreateContexts();

        protected virtual void OnContextsInitialized()
        {
        }

        public T GetContext<T>() where T : class, IModuleContext
        {
            foreach (var context in _contexts)
            {
                if (context is T found)
                {
                    return found;
                }
            }
            return null;
        }

        protected virtual void Awake()
        {
            _current = this;
            foreach (var context in CreateContexts())
            {
                _contexts.Add(context);
            }
            foreach (var context in _contexts)
            {
                context.Initialize();
            }
            OnContextsInitialized();
        }

        protected virtual void Update()
        {
            foreach (var context in _contexts)
            {
                if (context is IUnityUpdateContext updateContext)
                {
                    updateContext.TickUpdate();
                }
            }
        }

        /// <summary>
        /// Disposes the contexts last built first, while Current still points here.
        /// </summary>
        protected virtual void OnDestroy()
        {
            for (int i = _contexts.Count - 1; i >= 0; i--)
            {
                _contexts[i].Dispose();
            }
            _contexts.Clear();
            if (ReferenceEquals(_current, this))
            {
                _current = null;
            }
        }
    }
}
