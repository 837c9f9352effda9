/*
 * Narrows the base filtered-component converter to SmartDBView components and gives it "(Not
 * Selected)" as its empty-entry text.
 */
using System;
using Belbetix.SmartDBForms;
using System.Windows.Forms;

namespace SmartDBViewFilters
{
    internal class SmartDBViewSelectionFilter:
        StandardValuesConverters.FilteredComponentConverter
    {
        static SmartDBViewSelectionFilter()
        {
            // Set in the static constructor, so it is ready before any instance reads
            // EMPTY_STRING.
            NotSelectedText = "(Not Selected)";
        }

        public static readonly string NotSelectedText;

        protected override Type TypeForFiltering
        {
            get
            {
                return typeof(global::Belbetix.SmartDBForms.SmartDBView);
            }
        }

        protected override string EMPTY_STRING
        {
            get
            {
                return NotSelectedText;
            }
        }
    }
}
