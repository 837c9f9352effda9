using System.Collections.Specialized;

namespace StyleScriptLinks
{
    /// <summary>
    /// The style sheets and scripts that a set of templates needs on the page.
    /// </summary>
    internal interface IStyleScriptLinks
    {
        StringCollection CSSLinks { get; }

        StringCollection JSLinks { get; }
    }
}
