using System;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Data;
using System.Configuration;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using SchemaGeneration;
using SchemaUtilities;
using Xunit;

namespace Belbetix.Tests
{
    /// <summary>
    /// The configuration wizard's job: generating the Update, Insert and Delete commands of a
    /// select.
    /// </summary>
    [Collection("ExampleSite")]
    public class CommandBuilderTests
    {
        public CommandBuilderTests(ExampleSite site)
        {
        }

        /// <summary>
        /// The part of the designer's data environment that the builder asks for: a connection to
        /// the chosen database, closed, as the designer hands it in.
        /// </summary>
        private class DataEnvironment : IDataEnvironment, IServiceProvider
        {
            public DbConnection Connection;

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IDataEnvironment) ? this : null;
            }

            public DbConnection GetDesignTimeConnection(DesignerDataConnection connection)
            {
                Connection = DbProviderFactories.GetFactory(connection.ProviderName).CreateConnection();
                Connection.ConnectionString = connection.ConnectionString;
                return Connection;
            }

            public ICollection Connections { get { throw new NotSupportedException(); } }
            public DesignerDataConnection BuildConnection(IWin32Window owner, DesignerDataConnection initialConnection) { throw new NotSupportedException(); }
            public string BuildQuery(IWin32Window owner, DesignerDataConnection connection, QueryBuilderMode mode, string initialQueryText) { throw new NotSupportedException(); }
            public DesignerDataConnection ConfigureConnection(IWin32Window owner, DesignerDataConnection connection, string name) { throw new NotSupportedException(); }
            public System.CodeDom.CodeExpression GetCodeExpression(DesignerDataConnection connection) { throw new NotSupportedException(); }
            public IDesignerDataSchema GetConnectionSchema(DesignerDataConnection connection) { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The connection as the designer hands it in. Mono's DesignerDataConnection is an empty
        /// shell whose constructors throw, so there its fields are set directly.
        /// </summary>
        private static DesignerDataConnection Connection()
        {
            try
            {
                return new DesignerDataConnection("Example", ExampleSite.Example.ProviderName, ExampleSite.Example.ConnectionString);
            }
            catch (NotImplementedException)
            {
                var connection = (DesignerDataConnection)FormatterServices.GetUninitializedObject(typeof(DesignerDataConnection));
                typeof(DesignerDataConnection).GetField("provider_name", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connection, ExampleSite.Example.ProviderName);
                typeof(DesignerDataConnection).GetField("connection_string", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(connection, ExampleSite.Example.ConnectionString);
                return connection;
            }
        }

        private static SmartCommandBuilder Builder(DataEnvironment environment, string select)
        {
            return new SmartCommandBuilder(environment, Connection(), select, new[] { new Parameter("min", TypeCode.Int32) }, null);
        }

        [Fact]
        public void CommandsAreGeneratedFromTheSelect()
        {
            var environment = new DataEnvironment();
            SmartCommandBuilder builder = Builder(environment, "SELECT id, name, released FROM products WHERE id > @min");

            SmartCommandBuilder.QueryStatement insert = builder.GenerateInsertCommand("original_{0}", false);
            Assert.Equal("INSERT INTO `belbetix_example`.`products` ( `name`, `released` ) VALUES ( @name, @released )", insert.CommandText);
            SmartCommandBuilder.QueryStatement update = builder.GenerateUpdateCommand("original_{0}", false);
            Assert.Equal("UPDATE `belbetix_example`.`products` SET `name` = @name, `released` = @released WHERE `id` = @original_id", update.CommandText);
            Assert.Equal(new[] { "name", "released", "original_id" }, update.Parameters.Cast<Parameter>().Select(p => p.Name).ToArray());
            SmartCommandBuilder.QueryStatement delete = builder.GenerateDeleteCommand("old_{0}", true);
            Assert.Equal("DELETE FROM `belbetix_example`.`products` WHERE `id` = @old_id AND `name` = @old_name AND " +
                "((`released` IS NULL AND @old_released IS NULL ) OR (`released` = @old_released))", delete.CommandText);
            environment.Connection.Close();
        }

        [Fact]
        public void ASelectWithoutKeyGeneratesNothing()
        {
            var environment = new DataEnvironment();
            var error = Assert.Throws<ApplicationException>(() => Builder(environment, "SELECT name FROM products WHERE id > @min"));
            Assert.Contains("primary key", error.Message);
            environment.Connection.Close();
        }

        [Fact]
        public void KeyPartsComeBackWithTheirTypes()
        {
            object[] parts = { 5, "A'B", new DateTime(2024, 3, 5) };
            Assert.Equal(parts, DbHelper.SplitKeyParts(DbHelper.JoinKeyParts(parts)));
        }
    }
}
