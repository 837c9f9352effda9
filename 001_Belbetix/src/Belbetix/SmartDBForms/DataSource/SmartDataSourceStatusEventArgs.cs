using System;
using System.Data.Common;

namespace Belbetix.SmartDBForms.DataSource
{
    /// <summary>
    /// Event arguments of the events raised after a SmartDataSource operation has run: the command,
    /// the number of rows it affected, and the error it stopped with, if any.
    /// </summary>
    public class SmartDataSourceStatusEventArgs : EventArgs
    {
        private DbCommand _command;
        private int _affectedRows;
        private Exception _exception;
        private bool _exceptionHandled;

        public SmartDataSourceStatusEventArgs(DbCommand command, int rowsAffected, Exception exception)
        {
            _command = command;
            _affectedRows = rowsAffected;
            _exception = exception;
        }

        public DbCommand Command
        {
            get
            {
                return _command;
            }
        }

        public int AffectedRows
        {
            get
            {
                return _affectedRows;
            }
        }

        public Exception Exception
        {
            get
            {
                return _exception;
            }
        }

        /// <summary>
        /// Set by a handler that has dealt with Exception, so that it is not rethrown.
        /// </summary>
        public bool ExceptionHandled
        {
            get
            {
                return _exceptionHandled;
            }
            set
            {
                _exceptionHandled = value;
            }
        }
    }
}
