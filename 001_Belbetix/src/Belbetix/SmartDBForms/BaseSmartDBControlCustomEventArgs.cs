using System;

namespace Belbetix.SmartDBForms
{
    /// <summary>
    /// Carries a custom event that a template sent to its control.
    /// </summary>
    public class BaseSmartDBControlCustomEventArgs : EventArgs
    {
        private CustomEvent customEvent;

        public BaseSmartDBControlCustomEventArgs(CustomEvent customEvent)
        {
            this.customEvent = customEvent;
        }

        public CustomEvent CustomEvent
        {
            get { return customEvent; }
        }
    }
}
