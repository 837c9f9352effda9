using System.Collections;
using System.Web;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;

namespace DataSourceProviders
{
    /// <summary>
    /// Designer of SmartDBView; the designers of the controls inside it take their preview data
    /// and state from it. The form's content is an editable region, as in a container control's
    /// designer, so that those controls are sited on the design surface.
    /// </summary>
    internal class DataSourceProvider : DataBoundControlDesigner
    {
        /// <summary>
        /// Whether the page holds changes that are not saved yet.
        /// </summary>
        public bool HasUnsavedChanged
        {
            get { return Tag != null && Tag.IsDirty; }
        }

        public override string GetDesignTimeHtml(DesignerRegionCollection regions)
        {
            regions.Add(new EditableDesignerRegion(this, "Content"));
            return "<div><div>" + HttpUtility.HtmlEncode(ID) + "</div><div " + DesignerRegion.DesignerRegionAttributeName + "=\"0\"></div></div>";
        }

        public override string GetEditableDesignerRegionContent(EditableDesignerRegion region)
        {
            return Tag.GetContent();
        }

        public override void SetEditableDesignerRegionContent(EditableDesignerRegion region, string content)
        {
            Tag.SetContent(content);
        }

        /// <summary>
        /// The design-time rows of the view's data source, or null without one.
        /// </summary>
        public IEnumerable GetItemsFromDataView()
        {
            DesignerDataSourceView view = DesignerView;
            if (view == null)
            {
                return null;
            }
            bool isSampleData;
            return view.GetDesignTimeData(5, out isSampleData);
        }
    }
}
