using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace AudienceNetwork
{
    public class AdHandler : MonoBehaviour
    {
        public AdHandler()
        {
        }

        /// <summary>
        /// Actions run later in Update, on Unity's main thread, in the order they were queued.
        /// </summary>
        public void executeOnMainThread(Action action)
        {
            executeOnMainThreadQueue.Enqueue(action);
        }

        private void Update()
        {
            // Actions queued while the queue is being drained also run in this same frame.
            while (executeOnMainThreadQueue.TryDequeue(out Action action))
                action();
        }

        // we need a way to destroy adhandler
        public void removeFromParent()
        {
            Destroy(this);
        }

        /// <summary>
        /// The queue is static, so all instances share it, and safe for the SDK's threads.
        /// </summary>
        private static readonly ConcurrentQueue<Action> executeOnMainThreadQueue =
            new ConcurrentQueue<Action>();
    }
}
