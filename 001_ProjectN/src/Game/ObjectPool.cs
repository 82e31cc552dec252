using System;
using System.Collections.Generic;

namespace ProjectN.Game
{
    /// <summary>
    /// Pool that makes its objects on demand, up to size of them. Pop returns a pooled object,
    /// else a new one while fewer than size exist, else null. Push hands an object back through
    /// the release callback.
    /// </summary>
    public class ObjectPool<T> where T : class
    {
        private readonly Stack<T> stack = new Stack<T>();
        private readonly Func<T> create;
        private readonly Func<T, T> release;
        private readonly int size;
        private int count;

        public ObjectPool(int size, Func<T> create, Func<T, T> release = null)
        {
            this.size = size;
            this.create = create;
            this.release = release;
        }

        public T Pop()
        {
            if (stack.Count > 0)
            {
                return stack.Pop();
            }

            if (count >= size)
            {
                return null;
            }

            count++;
            return create();
        }

        public void Push(T obj)
        {
            if (obj == null)
            {
                return;
            }

            stack.Push(release != null ? release(obj) : obj);
        }
    }
}
