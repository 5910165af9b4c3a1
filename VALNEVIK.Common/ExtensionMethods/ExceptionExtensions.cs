namespace VALNEVIK.Common.ExtensionMethods
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides extensions to the Exception class.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Flattens the exception hierarchy.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns> A sequence of exceptions.</returns>
        /// <exception cref="System.ArgumentNullException">When exception is null.</exception>
        public static IEnumerable<Exception> FlattenHierarchy(this Exception exception)
        {
            // Checked eagerly only when enumeration starts, because this is an iterator method;
            // the exception is thrown on the first MoveNext.
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            var innerException = exception;
            // The outer exception comes first, then each InnerException in turn;
            // AggregateException siblings beyond the first inner exception are not visited.
            do
            {
                yield return innerException;
                innerException = innerException.InnerException;
            }
            while (innerException != null);
        }

        /// <summary>
        /// Returns true if one of the exceptions is of the same type as T
        /// </summary>
        /// <typeparam name="T">The type of exception to look for</typeparam>
        /// <param name="exceptions">The exception hierarchy to look within</param>
        /// <returns>True if one of the exceptions is of the same type as T</returns>
        public static bool ContainsType<T>(this IEnumerable<Exception> exceptions)
        {
            // The match is made by type, so derived exception types are likely to match as well.
            return exceptions.AnyOfType<Exception, T>();
        }
    }
}
