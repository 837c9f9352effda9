using System;
using Belbetix.SmartDBForms;

namespace BAy1F8pOBDbQ5N6iOrn
{
    /// <summary>
    /// Offers the SmartDBControls of the page to a SmartDBLinkedLabel.
    /// </summary>
    internal class SmartDBControlIdConverter : StandardValuesConverters.FilteredComponentConverter
    {
        /// <summary>
        /// The text that stands for no linked control.
        /// </summary>
        public static readonly string q0dpcDbC6 = "(Not Linked)";

        protected override Type TypeForFiltering
        {
            get { return typeof(SmartDBControl); }
        }

        protected override string EMPTY_STRING
        {
            get { return q0dpcDbC6; }
        }
    }
}
