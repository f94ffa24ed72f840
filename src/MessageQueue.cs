/*
 * Holds strings first-in, first-out. Enqueue and Dequeue both lock the queue's SyncRoot, so calls
 * from different threads take turns.
 */
using System.Collections;
using System.Collections.Generic;

namespace App.Trading
{
    public class MessageQueue
    {
        public void Enqueue(string message)
        {
            lock (((ICollection)Pending).SyncRoot)
            {
                Pending.Enqueue(message);
            }
        }

        /// <summary>
        /// Returns null when the queue is empty instead of throwing, so a queued null looks the
        /// same as an empty queue.
        /// </summary>
        public string Dequeue()
        {
            string message = null;
            lock (((ICollection)Pending).SyncRoot)
            {
                if (Pending.Count > 0)
                {
                    message = Pending.Dequeue();
                }
            }
            return message;
        }

        public int GetCount()
        {
            return Pending.Count;
        }

        public Queue<string> Pending = new Queue<string>();
    }
}
