using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Security;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Text;
using System.Web.UI;

namespace Properties
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
    internal class Resources
    {
        static Resources()
        {
        }

        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager(
                        "Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = resourceManager;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Icon GetSmartDBformsIcon()
        {
            object obj = ResourceManager.GetObject(
                "smartDBforms_NET", resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }

        internal static string GetLocalizedString()
        {
            return ResourceManager.GetString(
                "String1", resourceCulture);
        }

        static ResourceManager resourceMan;

        static CultureInfo resourceCulture;
    }
}
