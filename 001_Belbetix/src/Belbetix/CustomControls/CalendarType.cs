namespace Belbetix.CustomControls
{
    /// <summary>
    /// What the date picker shows besides its calendar.
    /// </summary>
    public enum CalendarType
    {
        TextBoxAndImage,
        TextBoxAndButton,
        JustImage,
        JustButton,
        JustCalendar
    }
}
