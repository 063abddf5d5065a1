/*
 * Exposes success and failure events; the virtual On methods raise them and do nothing when there
 * are no subscribers.
 */
using System;

namespace EvteVan.Runtime
{
    public class BuildEvent
    {
        public event Action Success;
        public event Action Failed;

        public virtual void OnSuccess() { this.Success?.Invoke(); }

        public virtual void OnFailed() { this.Failed?.Invoke(); }
    }
}
