// Stand-in for the Promises library (Deferred / Promise with Done and Fail): a deferred resolves or
// rejects once; callbacks added before or after that run on settling or at once. Safe to settle from
// another thread; callbacks run on the settling thread.
using System;
using System.Collections.Generic;

namespace Promises
{
    public class Promise
    {
        private readonly object gate = new object();
        private List<Action> doneCallbacks = new List<Action>();
        private List<Action> failCallbacks = new List<Action>();
        private int state;

        public Promise Done(Action callback)
        {
            Add(1, callback);
            return this;
        }

        public Promise Fail(Action callback)
        {
            Add(2, callback);
            return this;
        }

        protected void Add(int on, Action callback)
        {
            lock (gate)
            {
                if (state == 0)
                {
                    (on == 1 ? doneCallbacks : failCallbacks).Add(callback);
                    return;
                }
                if (state != on)
                {
                    return;
                }
            }
            callback();
        }

        // 1 resolves, 2 rejects; a settled promise stays as it is.
        protected void Settle(int to)
        {
            List<Action> callbacks;
            lock (gate)
            {
                if (state != 0)
                {
                    return;
                }
                state = to;
                callbacks = to == 1 ? doneCallbacks : failCallbacks;
                doneCallbacks = null;
                failCallbacks = null;
            }
            foreach (var callback in callbacks)
            {
                callback();
            }
        }
    }

    public class Promise<T> : Promise
    {
        protected T value;
        protected T error;

        public Promise<T> Done(Action<T> callback)
        {
            Add(1, () => callback(value));
            return this;
        }

        public Promise<T> Fail(Action<T> callback)
        {
            Add(2, () => callback(error));
            return this;
        }
    }

    public class Deferred : Promise
    {
        public Promise Promise()
        {
            return this;
        }

        public void Resolve()
        {
            Settle(1);
        }

        public void Reject()
        {
            Settle(2);
        }
    }

    public class Deferred<T> : Promise<T>
    {
        public Promise<T> Promise()
        {
            return this;
        }

        public void Resolve()
        {
            Settle(1);
        }

        public void Resolve(T value)
        {
            this.value = value;
            Settle(1);
        }

        public void Reject()
        {
            Settle(2);
        }

        public void Reject(T e)
        {
            error = e;
            Settle(2);
        }
    }
}
