namespace ControlTemplates
{
    /// <summary>
    /// The container of a label template: its DataItem is the DataBindItem of the field.
    /// </summary>
    public interface IDataBindingContainer
    {
        object DataItem { get; }
    }
}
