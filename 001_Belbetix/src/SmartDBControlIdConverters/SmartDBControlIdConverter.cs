using System;
using Belbetix.SmartDBForms;

namespace SmartDBControlIdConverters
{
    /// <summary>
    /// Offers the SmartDBControls of the page to a SmartDBLinkedLabel.
    /// </summary>
    internal class SmartDBControlIdConverter : StandardValuesConverters.FilteredComponentConverter
    {
        /// <summary>
        /// The text that stands for no linked control.
        /// </summary>
        public static readonly string NotLinkedText = "(Not Linked)";

        protected override Type TypeForFiltering
        {
            get { return typeof(SmartDBControl); }
        }

        protected override string EMPTY_STRING
        {
            get { return NotLinkedText; }
        }
    }
}
