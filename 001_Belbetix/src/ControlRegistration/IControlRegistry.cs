using Belbetix.SmartDBForms;

namespace ControlRegistration
{
    /// <summary>
    /// A container that keeps track of the SmartDBControls inside it.
    /// </summary>
    internal interface IControlRegistry
    {
        void RegisterSmartDBControl(SmartDBControl control);

        void UnregisterSmartDBControl(SmartDBControl control);
    }
}
