using System.Globalization;
using Localization;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// The library's own texts, read for the current UI culture from the resources embedded in
    /// this assembly. The properties are bound by name in markup written by the designers.
    /// </summary>
    public static class SdbfTranslations
    {
        private static readonly LocalizedResourceManager resourceManager =
            new LocalizedResourceManager("Belbetix.SmartDBForms.SdbfTranslations", typeof(SdbfTranslations).Assembly);

        private static string GetString(string name)
        {
            return resourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }

        public static string CalendarButtonText()
        {
            return GetString("CalendarButtonText");
        }

        public static string CalendarTodayText()
        {
            return GetString("CalendarTodayText");
        }

        public static string CalendarNoneText()
        {
            return GetString("CalendarNoneText");
        }

        public static string OperationStatus_Success
        {
            get { return GetString("OperationStatus_Success"); }
        }

        public static string Search_ValidDate
        {
            get { return GetString("Search_ValidDate"); }
        }

        public static string Search_ValidNumber
        {
            get { return GetString("Search_ValidNumber"); }
        }

        public static string Search_SearchButton
        {
            get { return GetString("Search_SearchButton"); }
        }

        public static string SelectParameters
        {
            get { return GetString("SelectParameters"); }
        }

        public static string FilterParameters
        {
            get { return GetString("FilterParameters"); }
        }
    }
}
