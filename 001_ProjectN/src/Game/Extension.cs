using System.Collections.Generic;

namespace Extension
{
    /// <summary>
    /// Collection helpers used by the board logic and a few windows.
    /// </summary>
    public static class CollectionExtension
    {
        /// <summary>
        /// Shuffles the list in place, times passes of Fisher-Yates, and returns the same list.
        /// </summary>
        public static IList<T> Shuffle<T>(this IList<T> list, int times)
        {
            for (int n = 0; n < times; n++)
            {
                for (int i = list.Count - 1; i > 0; i--)
                {
                    int j = UnityEngine.Random.Range(0, i + 1);
                    T tmp = list[i];
                    list[i] = list[j];
                    list[j] = tmp;
                }
            }
            return list;
        }

        /// <summary>
        /// The top of the stack, or the default value when it is empty.
        /// </summary>
        public static T SafePeek<T>(this Stack<T> stack)
        {
            return stack.Count > 0 ? stack.Peek() : default(T);
        }

        /// <summary>
        /// Pops the top of the stack, or returns the default value when it is empty.
        /// </summary>
        public static T SafePop<T>(this Stack<T> stack)
        {
            return stack.Count > 0 ? stack.Pop() : default(T);
        }
    }
}
