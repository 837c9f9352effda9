using System.Data.Common;
using System.Web.UI;

namespace Belbetix.SmartDBForms.DataSource
{
    /// <summary>
    /// Event arguments used when collecting SmartDataSource_Selecting event. 
    /// </summary>
    public class SmartDataSourceSelectingEventArgs : SmartDataSourceCommandEventArgs
    {
        /// <summary>
        /// Read-only here, but as a reference object its paging and sorting members can still be
        /// changed by handlers.
        /// </summary>
        private DataSourceSelectArguments _arguments;

        /// <summary>
        /// Returns the new instance of SmartDataSourceSelectingEventArgs class.
        /// </summary>
        public SmartDataSourceSelectingEventArgs(DbCommand command, DataSourceSelectArguments arguments)
            : base(command)
        {
            _arguments = arguments;
        }

        /// <summary>
        /// Returns the System.Web.UI.DataSourceSelectArguments.
        /// </summary>
        public DataSourceSelectArguments Arguments
        {
            get
            {
                return _arguments;
            }
        }
    }
}
