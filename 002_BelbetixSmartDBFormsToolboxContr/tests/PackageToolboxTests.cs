using System;
using System.Configuration;
using System.IO;
using Belbetix.SmartDBForms.ToolboxControlsInstaller;
using Microsoft.VisualStudio.Shell;
using Xunit;

namespace ToolboxControlsInstaller.Tests
{
    // One class, so the tests that rewrite the configuration file beside the assembly run one at a time.
    public class PackageToolboxTests
    {
        static readonly string ConfigPath = typeof(PackageToolbox).Assembly.Location + ".config";

        [Fact]
        public void VersionIsReadFromProvideToolboxVersion()
        {
            Assert.Equal(42, VersionWith("42"));
        }

        [Fact]
        public void VersionFallsBackToANewRandomNumberWhenTheValueIsNoNumber()
        {
            Assert.NotEqual(VersionWith("not a number"), VersionWith("not a number"));
        }

        [Fact]
        public void VersionFeedsTheToolboxItemsRegistration()
        {
            ProvideToolboxItemsAttribute registration = (ProvideToolboxItemsAttribute)Attribute.GetCustomAttribute(
                typeof(PackageToolbox), typeof(ProvideToolboxItemsAttribute));
            Assert.Equal(PackageToolbox.Version, registration.Version);
        }

        [Fact]
        public void LocalConfigurationIsReadFromTheFileBesideTheAssembly()
        {
            Configuration config = new PackageToolbox().LocalConfiguration;
            Assert.Equal(ConfigPath, config.FilePath);
            Assert.Equal("smartDBforms.NET", config.AppSettings.Settings["TabName"].Value);
            AppSettingsSection section = (AppSettingsSection)config.GetSection("AssembliesToLoad");
            Assert.Equal(new string[] { @".\Belbetix.dll" }, section.Settings.AllKeys);
        }

        /// <summary>
        /// Version is read once and kept in a static field, so each reading is made in a new
        /// application domain, with the shipped configuration file put back afterwards.
        /// </summary>
        static int VersionWith(string value)
        {
            string shipped = File.ReadAllText(ConfigPath);
            File.WriteAllText(ConfigPath, "<configuration><appSettings><add key=\"ProvideToolboxVersion\" value=\""
                + value + "\" /></appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain("Version", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(ReadVersion);
                return (int)domain.GetData("Version");
            }
            finally
            {
                AppDomain.Unload(domain);
                File.WriteAllText(ConfigPath, shipped);
            }
        }

        static void ReadVersion()
        {
            AppDomain.CurrentDomain.SetData("Version", PackageToolbox.Version);
        }
    }
}
