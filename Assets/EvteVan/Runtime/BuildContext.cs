/*
 * Carries the build mode and a first-in, first-out queue of parameters: PushPara appends, and
 * PopPara moves the oldest entry into the slot that GetPara returns.
 */
using System;
using System.Collections.Generic;

namespace EvteVan.Runtime
{
    [Serializable]
    public class BuildContext
    {
        public BuildMode Mode;
        protected object CurrentPara;
        protected List<object> Paras;

        public BuildContext()
        {
            this.Paras = new List<object>();
        }

        public void PushPara(object value)
        {
            this.Paras.Add(value);
        }

        public void PopPara()
        {
            // Throws when the queue is empty.
            this.CurrentPara = this.Paras[0];
            this.Paras.RemoveAt(0);
        }

        public object GetPara()
        {
            return this.CurrentPara;
        }
    }
}
