using System.Collections;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;

namespace Mapv2Tp31imRYu4rIiL
{
    /// <summary>
    /// Designer of SmartDBView; the designers of the controls inside it take their preview data
    /// and state from it.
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
