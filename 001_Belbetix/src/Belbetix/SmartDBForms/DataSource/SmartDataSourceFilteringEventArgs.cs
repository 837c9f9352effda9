using System.Collections.Specialized;
using System.ComponentModel;

namespace Belbetix.SmartDBForms.DataSource
{
    /// <summary>
    /// Event arguments used when collecting SmartDataSource_Filtering event. 
    /// </summary>
    public class SmartDataSourceFilteringEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Handlers may read or change these values before they are applied to the filter
        /// expression, and setting Cancel skips filtering.
        /// </summary>
        private IOrderedDictionary _parameterValues;

        /// <summary>
        /// Creates a new instance of SmartDataSourceFilteringEventArgs class.
        /// </summary>
        public SmartDataSourceFilteringEventArgs(IOrderedDictionary parameterValues)
        {
            _parameterValues = parameterValues;
        }

        /// <summary>
        /// Public read-only IOrderedDictionary property.
        /// </summary>
        public IOrderedDictionary ParameterValues
        {
            get
            {
                return _parameterValues;
            }
        }
    }
}
