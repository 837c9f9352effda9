namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// What a SmartDBView shows when its data source returns no row.
    /// </summary>
    public enum EmptyDataMode
    {
        /// <summary>
        /// The form switches to insert mode.
        /// </summary>
        InsertMode,

        /// <summary>
        /// The form shows its EmptyDataTemplate instead of its content.
        /// </summary>
        EmptyDataTemplate,

        /// <summary>
        /// The form shows nothing.
        /// </summary>
        Hide
    }
}
