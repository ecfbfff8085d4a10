using System;
using System.Collections.Generic;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// 動態顯示佇列
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AnimationQueue<T>
    {
        /// <summary>
        /// 動態顯示的佇列
        /// </summary>
        private Queue<T> queue = new Queue<T>();

        /// <summary>
        /// 新增要進入佇列的項目
        /// </summary>
        /// <param name="item"></param>
        public void Enqueue(T item)
        {
            queue.Enqueue(item);
        }

        /// <summary>
        /// 移出佇列的項目
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// 移出一項項目時，檢查佇列是否清空，如果清空則發生 QueueEmptyed
        /// </remarks>
        public T Dequeue()
        {
            // QueueEmptyed fires when Dequeue is called on an already empty queue, not when the
            // last item leaves. A handler may enqueue; the count is checked again below, so that
            // item is returned by this same call.
            if (queue.Count == 0 && QueueEmptyed != null)
            {
                QueueEmptyed(this);
            }

            if (queue.Count > 0)
            {
                return queue.Dequeue();
            }

            // An empty queue returns default(T), so null cannot be told apart from an empty queue
            // for reference types.
            return default(T);
        }

        /// <summary>
        /// 目前的佇列數量
        /// </summary>
        public int Count { get { return queue.Count; } }

        /// <summary>
        /// 當佇列清空時發生
        /// </summary>
        public event Action<AnimationQueue<T>> QueueEmptyed;
    }
}
