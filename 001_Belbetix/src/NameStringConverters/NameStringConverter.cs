using System.ComponentModel;

namespace NameStringConverters
{
    /// <summary>
    /// Shows and edits the name of a NameItem as plain text.
    /// </summary>
    internal class NameStringConverter : StringConverter
    {
    }
}
