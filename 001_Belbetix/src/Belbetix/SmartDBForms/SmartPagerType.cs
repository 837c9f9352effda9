namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// The predefined template a SmartPager uses when it has no PagerTemplate.
    /// </summary>
    public enum SmartPagerType
    {
        /// <summary>
        /// Buttons for the first, previous and next pages and groups, and the page numbers.
        /// </summary>
        Numeric,

        /// <summary>
        /// A drop-down of all page numbers.
        /// </summary>
        DropDown
    }
}
