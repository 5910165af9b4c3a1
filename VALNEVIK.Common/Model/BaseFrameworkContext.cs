/*
 * Base framework context carrying the framework version, a user name supplied by a delegate, and a
 * caller code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace VALNEVIK.Common.Model
{
    [ExcludeFromCodeCoverage]
    public abstract class BaseFrameworkContext : IContext
    {
        protected BaseFrameworkContext()
        {
            // Taken from the assembly holding this constructor, not from a derived type's
            // assembly.
            FrameworkVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// The framework version context
        /// </summary>
        public string FrameworkVersion { get; private set; }

        public string Username
        {
            get
            {
                // Calls UsernameFunc on every read; empty string when it is unset.
                return UsernameFunc != null ? UsernameFunc.Invoke() : "";
            }
        }

        public Func<String> UsernameFunc { get; protected set; }
        
        public string CallerCode { get; protected set; }
    }
}
