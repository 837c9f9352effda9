using System;
using Microsoft.VisualStudio.Shell.Interop;
using Belbetix.SmartDBForms.ToolboxControlsInstaller;

namespace ToolboxHost
{
    /// <summary>
    /// Plays Visual Studio's part: creates the package and asks it to set up its toolbox items,
    /// first as on a first install, then as after a change of the registered toolbox version.
    /// The package stays unsited, because siting it needs WPF, so it finds no toolbox service.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            IVsPackage package = null;
            Step("create the package", delegate { package = new PackageToolbox(); return 0; });
            if (package == null)
                return;
            Step("ToolboxInitialized (ResetDefaults PKGRF_TOOLBOXITEMS)", delegate
            {
                return package.ResetDefaults((uint)__VSPKGRESETFLAGS.PKGRF_TOOLBOXITEMS);
            });
            Step("ToolboxUpgraded (ResetDefaults PKGRF_TOOLBOXSETUP)", delegate
            {
                return package.ResetDefaults((uint)__VSPKGRESETFLAGS.PKGRF_TOOLBOXSETUP);
            });
        }

        static void Step(string name, Func<int> action)
        {
            try
            {
                int hr = action();
                Console.WriteLine("{0}: done, HRESULT 0x{1:X8}", name, hr);
            }
            catch (Exception e)
            {
                Console.WriteLine("{0}: stopped by {1}", name, e);
            }
        }
    }
}
