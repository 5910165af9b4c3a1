/*
 * Base application context whose public properties describe the user, practice, dataset and
 * product.
 */
using System;
using System.Reflection;

namespace VALNEVIK.Common.Model
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public abstract class BaseAppContext : IContext
    {
        protected BaseAppContext()
        {
            // GetExecutingAssembly returns the assembly holding this constructor, so subclasses
            // elsewhere still report this assembly's version.
            ProductVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public string Username
        {
            get
            {
                // Re-evaluated on each read.
                return UsernameFunc != null ? UsernameFunc.Invoke() : "";
            }
        }

        public Func<string> UsernameFunc { get; protected set; }

        public int PracticeId { get; protected set; }

        public virtual string Dataset { get; set; }


        public int ProductId { get; protected set; }

        public string ProductVersion { get; private set; }
    }
}
