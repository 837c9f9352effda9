namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// Immutable name and argument pair; either value may be null because the constructor does not
    /// check them.
    /// </summary>
    public class CustomCommand
    {
        private string name;
        private string argument;

        /// <summary>
        /// Constructor of CustomCommand.
        /// </summary>
        public CustomCommand(string name, string argument)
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
