using System.Collections.Generic;

namespace FenvotiaPool
{
    /// <summary>
    /// Keeps copies of a prototype ready for use. Take hands out a free copy; with grow set it
    /// makes a new one when none is free, otherwise it answers null. Release gives a copy back.
    /// </summary>
    public class Pool<T> where T : class, IPooleableObject
    {
        private readonly T prototype;
        private readonly List<T> all = new List<T>();
        private readonly Stack<T> free = new Stack<T>();

        public Pool(T prototype)
        {
            this.prototype = prototype;
        }

        public void SetSize(int size)
        {
            while (all.Count < size)
            {
                T item = (T)prototype.Generate();
                all.Add(item);
                free.Push(item);
            }
        }

        public T Take()
        {
            return Take(false);
        }

        public T Take(bool grow)
        {
            if (free.Count == 0)
            {
                if (!grow)
                {
                    return null;
                }
                SetSize(all.Count + 1);
            }
            return free.Pop();
        }

        public void Release(T item)
        {
            if (!free.Contains(item))
            {
                free.Push(item);
            }
        }
    }
}
