// Stand-in for the Monads.NET package (namespace System.Monads), which no registry here serves:
// only the members this project's code calls.
using System.Collections.Generic;

namespace System.Monads
{
    /// <summary>A pair of values, as TryWith returns it: the result and the exception, if any.</summary>
    public class Tuple<T1, T2>
    {
        public Tuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
    }

    public static class MonadExtensions
    {
        /// <summary>The action's result, or the default when the source is null.</summary>
        public static TResult With<TSource, TResult>(this TSource source, Func<TSource, TResult> action)
            where TSource : class
        {
            return source == null ? default(TResult) : action(source);
        }

        /// <summary>The value stored under the key, or the default when there is none.</summary>
        public static TValue With<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key)
        {
            TValue value;
            return source != null && source.TryGetValue(key, out value) ? value : default(TValue);
        }

        /// <summary>Runs the action on the source unless it is null, and hands the source on.</summary>
        public static TSource Do<TSource>(this TSource source, Action<TSource> action) where TSource : class
        {
            if (source != null)
            {
                action(source);
            }

            return source;
        }

        /// <summary>Runs the action on each item of the sequence, and hands the sequence on.</summary>
        public static IEnumerable<TSource> Do<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            foreach (var item in source)
            {
                action(item);
            }

            return source;
        }

        /// <summary>The action's result with no exception, or the default with the exception it threw.</summary>
        public static Tuple<TResult, Exception> TryWith<TSource, TResult>(this TSource source, Func<TSource, TResult> action)
        {
            try
            {
                return new Tuple<TResult, Exception>(action(source), null);
            }
            catch (Exception ex)
            {
                return new Tuple<TResult, Exception>(default(TResult), ex);
            }
        }
    }
}
