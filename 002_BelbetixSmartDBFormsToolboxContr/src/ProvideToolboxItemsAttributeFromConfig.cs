/*
 * Registers toolbox items using PackageToolbox.Version, which is taken from the config setting or
 * is a random value.
 */
using System;
using Microsoft.VisualStudio.Shell;

namespace Belbetix.SmartDBForms.ToolboxControlsInstaller
{
    public class ProvideToolboxItemsAttributeFromConfig : ProvideToolboxItemsAttribute
    {
        public ProvideToolboxItemsAttributeFromConfig()
            : base(PackageToolbox.Version)
        { }
    }
}
