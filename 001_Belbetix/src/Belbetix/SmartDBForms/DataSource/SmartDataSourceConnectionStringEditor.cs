/*
 * Supplies the design-time connection-string picker for SmartDataSource, extending the standard
 * ConnectionStringEditor so that choosing a connection also sets the control's ProviderName.
 * GetProviderName reads the provider currently set on the control. SetProviderName either binds
 * ProviderName to the configured connection's entry through an expression, or writes the chosen
 * provider name directly.
 */
using System.ComponentModel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Data.Common;

using System.ComponentModel.Design.Data;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.Compilation;
using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;

namespace Belbetix.SmartDBForms.DataSource
{
    [DoNotObfuscate]
    internal class SmartDataSourceConnectionStringEditor : ConnectionStringEditor
    {
        protected override string GetProviderName(object context)
        {
            string providerName = String.Empty;
            // The direct cast throws for any context that is not a SmartDataSource. A null context
            // yields an empty provider name.
            SmartDataSource dataSource = (SmartDataSource)context;
            if (dataSource != null)
            {
                providerName = dataSource.ProviderName;
            }
            return providerName;
        }

        protected override void SetProviderName(object context, DesignerDataConnection dataConnection)
        {
            SmartDataSource dataSource = (SmartDataSource)context;
            if (dataSource == null)
            {
                return;
            }

            if (dataConnection.IsConfigured)
            {
                // Bind the ProviderName property to the expression builder
                ExpressionEditor editor = ExpressionEditor.GetExpressionEditor(typeof(ConnectionStringsExpressionBuilder), dataSource.Site);
                if (editor != null)
                {
                    // For a configured connection named Main, this binds ProviderName to the
                    // expression "Main.ProviderName", which the ConnectionStrings expression
                    // builder resolves from configuration.
                    ExpressionBinding expressionBinding = new ExpressionBinding("ProviderName", typeof(string), editor.ExpressionPrefix, dataConnection.Name + ".ProviderName");
                    ((IExpressionsAccessor)dataSource).Expressions.Add(expressionBinding);
                }
            }
            else
            {
                // Setting the value through the property descriptor, rather than assigning it
                // directly, lets the designer record the change.
                TypeDescriptor.GetProperties(dataSource)["ProviderName"].SetValue(dataSource, dataConnection.ProviderName);
            }
        }
    }
}
