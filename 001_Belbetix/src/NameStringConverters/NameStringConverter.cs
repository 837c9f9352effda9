using System.ComponentModel;

namespace ifw6jZp6du9VKCEJvhr
{
    /// <summary>
    /// Shows and edits the name of a NameItem as plain text.
    /// </summary>
    internal class NameStringConverter : StringConverter
    {
    }
}
