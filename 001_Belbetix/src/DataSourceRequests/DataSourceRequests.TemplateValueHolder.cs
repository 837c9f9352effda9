namespace DataSourceRequests
{
    internal struct TemplateValueHolder
    {
        /// <summary>
        /// Holds the parameters, data source operation and command text that travel together.
        /// </summary>
        public System.Web.UI.WebControls.ParameterCollection Parameters;

        public System.Web.UI.DataSourceOperation Operation;

        public string CommandText;
    }
}
