using System.Collections.Specialized;
using System.Web.UI;
using Belbetix.SmartDBForms;
using Belbetix.SmartDBForms.Templates;

namespace ControlTemplates
{
    /// <summary>
    /// The user interface of one field: its label, its content for the mode, and the values the
    /// content gives back.
    /// </summary>
    internal interface IDataFieldTemplate
    {
        void InstantiateIn(Control container, bool bShowLabel, SmartDBViewMode mode, bool bPrimaryKeyField, bool bReadonlyField, bool bForceReadonlyInEdit, bool bForceReadonlyInInsert);

        void InstantiateLabelIn(Control container);

        IOrderedDictionary ExtractValues(Control container, SmartDBViewMode mode, bool bPrimaryKeyField, bool bReadonlyField, bool bForceReadonlyInEdit, bool bForceReadonlyInInsert);

        void SendCustomCommand(TemplateHolderCustomCommandArgs args);
    }
}
