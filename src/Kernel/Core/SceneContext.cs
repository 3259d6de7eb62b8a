using UnityEngine;

namespace Kernel.Core
{
    /// <summary>
    /// Base of a content scene's context: set up in Awake, started in Start, stopped in OnDestroy.
    /// </summary>
    public abstract class SceneContext : MonoBehaviour
    {
        protected void Awake()
        {
            OnInitializedInternal();
            OnInitialized();
        }

        protected void Start()
        {
            StartContextInternal();
            StartContext();
        }

        protected void OnDestroy()
        {
            StopContext();
            StopContextInternal();
        }

        protected virtual void OnInitializedInternal()
        {
        }

        protected abstract void OnInitialized();

        protected virtual void StartContextInternal()
        {
        }

        protected abstract void StartContext();

        protected virtual void StopContext()
        {
        }

        protected virtual void StopContextInternal()
        {
        }
    }
}
