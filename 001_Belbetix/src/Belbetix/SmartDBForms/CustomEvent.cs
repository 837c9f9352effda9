namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// Immutable name and argument pair with the same shape as CustomCommand; the constructor
    /// accepts null values unchanged.
    /// </summary>
    public class CustomEvent
    {
        private string name;
        private string argument;

        /// <summary>
        /// Constructor of CustomEvent.
        /// </summary>
        public CustomEvent(string name, string argument)
        {
            this.name = name;
            this.argument = argument;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Gets the argument.
        /// </summary>
        public string Argument
        {
            get
            {
                return argument;
            }
        }
    }
}
