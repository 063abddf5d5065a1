/*
 * Defines a build step run as a coroutine: Execute takes the step's parameter from the
 * BuildContext and calls ExecuteWhateverEnable. If the step is enabled, it then runs SyncExecute
 * and AsyncExecute and reports one combined bool through the callback. Subclasses override the
 * virtual hooks, and an exception in either hook is logged and reported as false.
 */
using System;
using System.Collections;
using UnityEngine;

namespace EvteVan.Runtime
{
    public abstract class BuildConfigBase
    {
        [HideInInspector] public bool Enable;
        [HideInInspector] public bool Visible;

        protected BuildConfigBase()
        {
            this.Enable = true;
            this.Visible = true;
        }

        public virtual object GetPara(BuildContext context) { return this.GetPara(); }
        public virtual object GetPara() { return ""; }

        public virtual void ExecuteWhateverEnable(BuildContext context)
        {

        }

        public virtual bool SyncExecute(BuildContext context)
        {
            return true;
        }

        public virtual void AsyncExecute(BuildContext context, Action<bool> onResult)
        {
            onResult?.Invoke(true);
        }

        public IEnumerator Execute(BuildContext context, Action<bool> result)
        {
            // Consumes one queued parameter even for disabled steps, so the context needs one
            // pushed entry per step, in step order; an empty queue throws here.
            context.PopPara();
            ExecuteWhateverEnable(context);
            if (this.Enable == false)
            {
                result?.Invoke(true);
                Debug.Log($"跳过{this}");
                yield break;
            }

            var syncExecuteResult = true;
            try
            {
                syncExecuteResult = SyncExecute(context);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                result?.Invoke(false);
                yield break;
            }

            var isExecute = true;
            var asyncExecuteResult = false;
            try
            {
                this.AsyncExecute(context, (b) =>
                {
                    asyncExecuteResult = b;
                    isExecute = false;
                });
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                result?.Invoke(false);
                yield break;
            }

            // Waits until AsyncExecute calls its callback; an override that never calls it stalls
            // the coroutine.
            yield return new WaitWhile(() => { return isExecute; });
            // For example, sync true and async false gives false.
            result?.Invoke(asyncExecuteResult && syncExecuteResult);
        }
    }
}
