/*
 * Type converter for a label template ID that filters candidates to components of type
 * LabelHolder, and supplies "(Use Own Label)" as the base converter's EMPTY_STRING text.
 */
using System;

using Belbetix.SmartDBForms;

namespace Metadata.Labels
{
    internal class LabelTemplateIDConverter:StandardValuesConverters.FilteredComponentConverter
    {
        public static readonly string OwnLabelText;

        public LabelTemplateIDConverter() {}
        static LabelTemplateIDConverter() {
            OwnLabelText = "(Use Own Label)"; 
        }

        protected override Type TypeForFiltering {
            get {
                return typeof(Belbetix.SmartDBForms.Templates.LabelHolder);
            }
        }
               
        protected override string EMPTY_STRING {
            get {
                return OwnLabelText;
            }
        }
    }
}
