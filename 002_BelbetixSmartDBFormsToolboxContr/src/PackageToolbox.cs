/*
 * Visual Studio package that puts toolbox items from assemblies named in its own .config file onto
 * a single toolbox tab. When the shell raises ToolboxInitialized it adds the items, and on
 * ToolboxUpgraded it first removes everything on that tab and then adds the items again. The
 * configuration is opened once, on first use. The tab name, the assembly list, the skip list and
 * the loaded assemblies are each read on first access and then cached in fields for the package's
 * lifetime. The static Version comes from the ProvideToolboxVersion setting, or is a random number
 * when that setting is missing or can't be parsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Belbetix.SmartDBForms.ToolboxControlsInstaller
{
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [Guid("B1DCAA6A-6138-4b94-A9C1-E46232357362")]
    [ProvideToolboxItemsAttributeFromConfig]
    [ProvideLoadKey(
        "Standard", 
        "1", 
        "Belbetix smartDBforms.NET", 
        "Belbetix", 
        123)]
    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\8.0")]
    public class PackageToolbox : Package
    {
        /// <summary>
        /// Keys read from the package's .config: an appSettings entry, two custom sections whose
        /// keys are the values used, and the version setting.
        /// </summary>
        const string SETTING_TABNAME = "TabName";
        const string SECTION_ASSEMBLIESTOLOAD = "AssembliesToLoad";
        const string SECTION_CONTROLSTOSKIP = "ControlsNotToAdd";
        const string SETTING_TOOLBOXVERSION = "ProvideToolboxVersion";
        string m_tabName;
        string[] m_assembliesToLoad;
        IDictionary m_controlsNotToAdd;
        Configuration m_localConfiguration;
        /// <summary>
        /// A separate flag, not a null test, so an open that yields null or throws is attempted
        /// only once.
        /// </summary>
        bool bConfigurationInitialized = false;

        public PackageToolbox()
            :base()
        {
            System.Diagnostics.Trace.WriteLine(
                            string.Format(CultureInfo.CurrentCulture, 
                                "Entering constructor for class {0}.", this.GetType().Name));

            // Subscribed in the constructor so the handlers are in place before the shell raises
            // either event.
            this.ToolboxInitialized += new EventHandler(PackageToolbox_ToolboxInitialized);
            this.ToolboxUpgraded += new EventHandler(PackageToolbox_ToolboxUpgraded);
        }

        void PackageToolbox_ToolboxUpgraded(object sender, EventArgs e)
        {
            // Removing first keeps an upgrade from leaving two copies of each item on the tab.
            RemoveToolboxItems();
            InstallToolboxItems();
        }

        void PackageToolbox_ToolboxInitialized(object sender, EventArgs e)
        {
            InstallToolboxItems();
        }

        private void RemoveToolboxItems()
        {
            IToolboxService ts = GetService(typeof(IToolboxService)) as IToolboxService;

            if (ts == null)
                return;                    
            // Only the items on the configured tab are removed; items on other tabs stay.
            ToolboxItemCollection col = ts.GetToolboxItems(TabName);
            foreach (ToolboxItem ti in col)
            {
                if (ts != null)
                {
                    ts.RemoveToolboxItem(ti);
                }
            }
        }

        private void InstallToolboxItems()
        {
            IToolboxService ts = GetService(typeof(IToolboxService)) as IToolboxService;
            // Assemblies are still loaded even when no toolbox service is available, but in that
            // case nothing is added.
            foreach (Assembly assembly in LoadedAssemblies)
            {
                // The false argument stops errors from being thrown while the toolbox items in the
                // assembly are enumerated.
                ICollection col = ToolboxService.GetToolboxItems(assembly,null,false);
                foreach (ToolboxItem ti in col)
                {
                    // The skip list compares names case-insensitively, so a key "grid" also skips
                    // an item named "Grid".
                    if (!ControlsNotToAdd.Contains(ti.DisplayName))
                    {
                        if (ts != null)
                        {
                            ts.AddToolboxItem(ti, TabName);
                        }
                    }
                }
            }
        }

        string TabName
        {
            get
            {
                // An empty or missing setting falls back to the built-in tab name, and the result
                // is cached so the config is read only once.
                if (m_tabName == null)
                {
                    if (LocalConfiguration != null)
                    {
                        KeyValueConfigurationElement setting = LocalConfiguration.AppSettings.Settings[SETTING_TABNAME];
                        if (setting != null && !string.IsNullOrEmpty(setting.Value))
                            m_tabName = setting.Value;
                    }
                    if (m_tabName == null)
                        m_tabName = "smartDBforms.NET";
                }
                return m_tabName;
            }
        }
        string[] AssembliesToLoad
        {
            get
            {
                if (m_assembliesToLoad == null)
                {
                    // Set to an empty array before reading, so a missing or malformed section
                    // gives no assemblies and is not read again.
                    m_assembliesToLoad = new string[0];

                    Configuration config = this.LocalConfiguration;
                    if (config != null)
                    {
                        AppSettingsSection section = null;
                        try
                        {
                            // A section that fails to parse is treated the same as a missing one.
                            // Only the keys are used and the values are ignored.
                            section = config.GetSection(SECTION_ASSEMBLIESTOLOAD) as AppSettingsSection;
                        }
                        catch (ConfigurationErrorsException)
                        { }
                        if (section != null)
                        {
                            m_assembliesToLoad = section.Settings.AllKeys;
                        }
                    }
                }
                return m_assembliesToLoad;
            }
        }
        IDictionary ControlsNotToAdd
        {
            get
            {
                if (m_controlsNotToAdd == null)
                {
                    // Backed by a case-insensitive sorted list, which is what makes the
                    // display-name test ignore case.
                    m_controlsNotToAdd = CollectionsUtil.CreateCaseInsensitiveSortedList();

                    Configuration config = this.LocalConfiguration;
                    if (config != null)
                    {
                        AppSettingsSection section = null;
                        try
                        {
                            section = config.GetSection(SECTION_CONTROLSTOSKIP) as AppSettingsSection;
                        }
                        catch (ConfigurationErrorsException)
                        { }
                        if (section != null)
                        {
                            string[] keys = section.Settings.AllKeys;
                            if (keys != null)
                            {
                                foreach (string key in keys)
                                {
                                    m_controlsNotToAdd.Add(key, key);
                                }
                            }
                        }
                    }
                }
                return m_controlsNotToAdd;
            } 
        }
        public Configuration LocalConfiguration
        {
            get
            {
                if (!bConfigurationInitialized)
                {
                    // Set before the open, so if GetLocalConfiguration throws, later reads return
                    // null and the open is not retried.
                    bConfigurationInitialized = true;
                    m_localConfiguration = GetLocalConfiguration();
                }
                return m_localConfiguration;
            }
        }
        public static Configuration GetLocalConfiguration()
        {
            string location = Assembly.GetExecutingAssembly().Location;
            // OpenExeConfiguration with a path opens that path plus ".config", so the settings
            // live beside the package DLL.
            return ConfigurationManager.OpenExeConfiguration(location);
        }
        Assembly[] m_loadedAssemblies;

        Assembly[] LoadedAssemblies
        {
            get
            {
                if (m_loadedAssemblies == null)
                {
                    List<Assembly> list = new List<Assembly>();
                    // Entries that can't be loaded are dropped, so the array holds only the
                    // assemblies that were found.
                    foreach (string strName in AssembliesToLoad)
                    {
                        Assembly a = GetAssembly(strName);
                        if (a != null)
                            list.Add(a);
                    }
                    m_loadedAssemblies = list.ToArray();
                }
                return m_loadedAssemblies;
            }
        }
        static Assembly GetAssembly(string strPathOrStrongName)
        {
            if (string.IsNullOrEmpty(strPathOrStrongName))
                return null;
            try
            {
                Assembly result = null;
                // Names starting with "." are resolved against the package's directory, for
                // example ".\Controls.dll" becomes the package folder combined with that name.
                if (strPathOrStrongName.StartsWith("."))
                {
                    string strModuleDirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                    string strAssemblyPath = Path.Combine(strModuleDirPath, strPathOrStrongName);

                    result = Assembly.LoadFile(strAssemblyPath);
                }
                else if (Path.IsPathRooted(strPathOrStrongName))
                {
                    result = Assembly.LoadFile(strPathOrStrongName);
                }
                else
                {
                    // Anything that is neither relative nor rooted is treated as an assembly
                    // display name and resolved by the runtime loader.
                    result = Assembly.Load(strPathOrStrongName);
                }
                return result;
            }
            catch (IOException)
            {
                return null;
            }
            catch (BadImageFormatException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        static int m_version;
        static bool m_bVersionInited = false;

        public static int Version
        {
            get
            {
                if (!m_bVersionInited)
                {
                    // Random.Next yields a non-negative int, and that value is kept whenever the
                    // setting is absent, non-numeric or out of range.
                    m_version = new Random().Next();
                    Configuration config = GetLocalConfiguration();
                    if (config != null && config.AppSettings != null && config.AppSettings.Settings[SETTING_TOOLBOXVERSION] != null)
                    {
                        string strValue = config.AppSettings.Settings[SETTING_TOOLBOXVERSION].Value;
                        try
                        {
                            // Parsed with the current culture; "42" gives 42, while "abc" or
                            // "9999999999" leaves the random value in place.
                            m_version = int.Parse(strValue);
                        }
                        catch (FormatException)
                        {}
                        catch (OverflowException)
                        {}
                    }
                    // Cached for the whole process, so changes to the config after the first read
                    // are not picked up.
                    m_bVersionInited = true;                
                }
                return m_version;
            }
        }        
    }
}
