namespace Pelbedor.Core
{
    public static class ListExtensions
    {
        /// <summary>
        /// The item after the given one, the first after the last; null when the item is not in
        /// the list.
        /// </summary>
        public static T? Next<T>(this List<T> list, T item) where T : class
        {
            int index = list.IndexOf(item);
            return index < 0 ? null : list[(index + 1) % list.Count];
        }

        /// <summary>
        /// The item before the given one, the last before the first; null when the item is not in
        /// the list.
        /// </summary>
        public static T? Previous<T>(this List<T> list, T item) where T : class
        {
            int index = list.IndexOf(item);
            return index < 0 ? null : list[(index - 1 + list.Count) % list.Count];
        }
    }
}
