using System;

namespace Belbetix.DotNetObfuscation
{
    /// <summary>
    /// Marks a member that is reached by its name (smart-tag items, property descriptors), so
    /// that its name is kept.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    internal sealed class DoNotObfuscateAttribute : Attribute
    {
    }
}
