using System;

namespace Belbetix.SmartDBForms.Tools
{
    /// <summary>
    /// Summary description for FileSizeFormat.
    /// </summary>
    public class FileSizeFormat
    {
        private static readonly string[] sizeSuffixes =
            { "{0:#,0} bytes", "{0:#,0.##} KB", "{0:#,0.##} MB", "{0:#,0.##} GB" };

        /// <summary>
        /// Converts a file size provided in a numeric format to a human-readable string.
        /// </summary>
        public static string FileSizeToString(long fileSize)
        {
            double size = fileSize;
            int sizeSuffixIndex = 0;

            while (sizeSuffixIndex < FileSizeFormat.sizeSuffixes.Length - 1 && size >= 1024)
            {
                size /= 1024;
                sizeSuffixIndex += 1;
            }

            return string.Format(FileSizeFormat.sizeSuffixes[sizeSuffixIndex], size);
        }

        /// <summary>
        /// Determines the size of the provided binary object and 
        /// returns a string that is a formatted representation of
        /// this size.
        /// </summary>
        public static string FileSizeToStringFromValue(object data)
        {
            // Any value that is not a byte array gives an empty string.
            if (data == null || !(data is byte[]))
            {
                return String.Empty;
            }
            return FileSizeToString(((byte[])data).Length);
        }
    }
}
