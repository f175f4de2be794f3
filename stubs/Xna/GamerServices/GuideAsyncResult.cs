// Stand-in for the XNA Framework 3.1: not part of XNA. The IAsyncResult the Guide's Begin* calls return.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// One Guide request: its state, callback and, once completed, its result.
    /// </summary>
    internal sealed class GuideAsyncResult : IAsyncResult
    {
        private object asyncState;
        private ManualResetEvent waitHandle = new ManualResetEvent(false);
        private bool isCompleted;

        internal AsyncCallback Callback;
        internal object Result;

        internal GuideAsyncResult(AsyncCallback callback, object state)
        {
            Callback = callback;
            asyncState = state;
        }

        public object AsyncState
        {
            get { return asyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return waitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
        }

        internal void Complete(object result)
        {
            Result = result;
            isCompleted = true;
            waitHandle.Set();
        }
    }
}
