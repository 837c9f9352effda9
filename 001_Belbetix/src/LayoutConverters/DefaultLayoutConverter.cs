/*
 * Configures the base filtered converter to filter by the LayoutHolder type and to use "(Use
 * Default Layout)" as its EMPTY_STRING text, which is also exposed publicly as DefaultLayoutText.
 */
namespace LayoutConverters {
    using System;
    using System.ComponentModel.Design;
    using System.Web.UI.Design;
    using Belbetix.SmartDBForms.Templates;

class DefaultLayoutConverter : StandardValuesConverters.FilteredComponentConverter
{
    protected override Type TypeForFiltering
    {
        get
        {
            return typeof(LayoutHolder);
        }
    }

    public static readonly string DefaultLayoutText = "(Use Default Layout)";

    protected override string EMPTY_STRING
    {
       get
        {
            return DefaultLayoutText;
        }
    }

    }
}
