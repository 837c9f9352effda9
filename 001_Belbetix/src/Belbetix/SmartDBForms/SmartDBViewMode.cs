namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// What a SmartDBView does with its record: show it, edit it, or insert a new one.
    /// </summary>
    public enum SmartDBViewMode
    {
        ReadOnly,
        Edit,
        Insert
    }
}
