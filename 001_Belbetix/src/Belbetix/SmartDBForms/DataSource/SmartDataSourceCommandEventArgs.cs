using System.Data.Common;
using System.ComponentModel;

namespace Belbetix.SmartDBForms.DataSource
{
    /// <summary>
    /// Event arguments used when user of SmartDBView framework traps SmartDataSource Command events.
    /// </summary>
    public class SmartDataSourceCommandEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Handlers may change the command's text and parameters before it runs, and setting Cancel
        /// stops the operation.
        /// </summary>
        private DbCommand _command;

        /// <summary>
        /// Returns the new instance of SmartDataSourceCommandEventArgs class.
        /// </summary>
        /// <param name="command">The DbCommand object.</param>
        public SmartDataSourceCommandEventArgs(DbCommand command)
        {
            _command = command;
        }

        /// <summary>
        /// Public read-only DbCommand object.
        /// </summary>
        public DbCommand Command
        {
            get
            {
                return _command;
            }
        }

    }
}
