namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// Whether a control renders as a block (DIV) or inline (SPAN).
    /// </summary>
    public enum ControlRenderMode
    {
        Block,
        Inline
    }
}
