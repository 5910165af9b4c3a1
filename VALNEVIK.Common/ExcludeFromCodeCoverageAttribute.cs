namespace VALNEVIK.Common
{
    using System;

    /// <summary>
    /// Explicitly applies <see cref="ExcludeFromCodeCoverageAttribute" /> to resolve Visual Studio code
    /// coverage issues raised with properties and abstract/partial classes.  Requires explicit references
    /// to VALNEVIK.Common, rather than via StyleCopStandard.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, Inherited = false)]
    public class ExcludeFromCodeCoverageAttribute : Attribute
    {
    }
}
