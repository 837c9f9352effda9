using System.Collections.Specialized;

namespace ValueExtraction
{
    /// <summary>
    /// A control that gives the values its user entered, keyed by field name.
    /// </summary>
    internal interface IValueExtractor
    {
        IOrderedDictionary ExtractValues();
    }
}
