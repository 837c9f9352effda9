using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belbetix.SmartDBForms;
using Belbetix.SmartDBForms.DataSource;
using SchemaUtilities;
using Xunit;

namespace Belbetix.Tests
{
    [Collection("ExampleSite")]
    public class DataSourceTests
    {
        private readonly ExampleSite site;

        public DataSourceTests(ExampleSite site)
        {
            this.site = site;
        }

        internal static SmartDataSource Products(string where = "")
        {
            var source = new SmartDataSource { ID = "Products", ConnectionString = ExampleSite.Example.ConnectionString, ProviderName = ExampleSite.Example.ProviderName };
            source.SelectCommand = "SELECT id, name, price, released, in_stock, category_id FROM products " + where + " ORDER BY id";
            return source;
        }

        private static string[] Names(DataView view)
        {
            return view.Cast<DataRowView>().Select(row => (string)row["name"]).ToArray();
        }

        internal static object Scalar(string sql)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(ExampleSite.Example.ProviderName);
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = ExampleSite.Example.ConnectionString;
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void SelectParametersReachTheCommand()
        {
            var source = Products("WHERE category_id = @category");
            source.SelectParameters.Add(new Parameter("category", TypeCode.Int32, "1"));

            Assert.Equal(new[] { "Road Atlas", "Children's Stories" }, Names(source.Select(DataSourceSelectArguments.Empty)));
        }

        [Fact]
        public void ANullSelectParameterCancelsTheSelectUnlessTheSourceAllowsIt()
        {
            var source = Products("WHERE category_id = @category OR @category IS NULL");
            source.SelectParameters.Add(new Parameter("category", TypeCode.Int32));

            Assert.Null(source.Select(DataSourceSelectArguments.Empty));

            source.CancelSelectOnNullParameter = false;
            Assert.Equal(4, source.Select(DataSourceSelectArguments.Empty).Count);
        }

        [Fact]
        public void FilterValuesAreQuotedAndRowsSorted()
        {
            var source = Products();
            source.FilterExpression = "name = '{0}' OR price > {1}";
            source.FilterParameters.Add(new Parameter("name", TypeCode.String, "Children's Stories"));
            source.FilterParameters.Add(new Parameter("price", TypeCode.Decimal, "10"));

            Assert.Equal(new[] { "Chess Set", "Road Atlas", "Children's Stories" }, Names(source.Select(new DataSourceSelectArguments("price DESC"))));
        }

        [Fact]
        public void RowsAreInsertedUpdatedAndDeletedWithTheOldValuesFormat()
        {
            var source = Products();
            source.OldValuesParameterFormatString = "old_{0}";
            source.InsertCommand = "INSERT INTO products (name, price, category_id) VALUES (@name, @price, @category_id)";
            source.InsertParameters.Add(new Parameter("name", TypeCode.String));
            source.InsertParameters.Add(new Parameter("price", TypeCode.Decimal));
            source.InsertParameters.Add(new Parameter("category_id", TypeCode.Int32));
            source.UpdateCommand = "UPDATE products SET price = @price WHERE id = @old_id";
            source.UpdateParameters.Add(new Parameter("price", TypeCode.Decimal));
            source.UpdateParameters.Add(new Parameter("old_id", TypeCode.Int32));
            source.DeleteCommand = "DELETE FROM products WHERE id = @old_id";
            source.DeleteParameters.Add(new Parameter("old_id", TypeCode.Int32));

            Assert.Equal(1, source.Insert(new OrderedDictionary { { "name", "Kite" }, { "price", "4.5" }, { "category_id", 3 } }));
            int id = Convert.ToInt32(Scalar("SELECT id FROM products WHERE name = 'Kite'"));

            Assert.Equal(1, source.Update(new OrderedDictionary { { "id", id } }, new OrderedDictionary { { "price", 6m } }, null));
            Assert.Equal(6m, Scalar("SELECT price FROM products WHERE id = " + id));

            Assert.Equal(1, source.Delete(new OrderedDictionary { { "id", id } }, null));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM products WHERE id = " + id));
        }

        [Fact]
        public void CompareAllValuesNeedsTheOldValues()
        {
            var source = Products();
            source.ConflictDetection = ConflictOptions.CompareAllValues;
            source.UpdateCommand = "UPDATE products SET price = @price WHERE id = @original_id AND price = @original_price";
            source.UpdateParameters.Add(new Parameter("price", TypeCode.Decimal));
            source.UpdateParameters.Add(new Parameter("original_id", TypeCode.Int32));
            source.UpdateParameters.Add(new Parameter("original_price", TypeCode.Decimal));

            Assert.Throws<InvalidOperationException>(() => source.Update(new OrderedDictionary { { "id", 1 } }, new OrderedDictionary { { "price", 1m } }, null));
            Assert.Equal(12.50m, Scalar("SELECT price FROM products WHERE id = 1"));
        }

        [Fact]
        public void HandlersCancelTheSelectAndTheUpdate()
        {
            var source = Products();
            source.Selecting += (sender, e) => e.Cancel = true;
            Assert.Null(source.Select(DataSourceSelectArguments.Empty));

            source.UpdateCommand = "UPDATE products SET price = 0";
            source.Updating += (sender, e) => e.Cancel = true;
            Assert.Equal(0, source.Update());
            Assert.Equal(12.50m, Scalar("SELECT price FROM products WHERE id = 1"));
        }

        [Fact]
        public void ErrorsAreReportedAndThrownUnlessHandled()
        {
            var source = new SmartDataSource { ConnectionString = ExampleSite.Example.ConnectionString, ProviderName = ExampleSite.Example.ProviderName, SelectCommand = "SELECT * FROM no_such_table" };
            Exception reported = null;
            source.Selected += (sender, e) => reported = e.Exception;
            Assert.Throws<MySql.Data.MySqlClient.MySqlException>(() => source.Select(DataSourceSelectArguments.Empty));
            Assert.NotNull(reported);

            source.UpdateCommand = "UPDATE products SET name = 'Chess Set' WHERE id = 1";
            source.Updated += (sender, e) => e.ExceptionHandled = e.Exception != null;
            Assert.Equal(0, source.Update());
        }

        [Fact]
        public void DataKeyNamesMustNameSelectedColumns()
        {
            var source = Products();
            source.DataKeyNames.Add(new ColumnItem { Name = "name" });
            DataView view = source.Select(DataSourceSelectArguments.Empty);
            Assert.True(DbHelper.TryGetFieldSchema(view.Table.Columns["name"]).IsKey);
            Assert.False(DbHelper.TryGetFieldSchema(view.Table.Columns["id"]).IsKey);

            source.DataKeyNames.Add(new ColumnItem { Name = "code" });
            var error = Assert.Throws<HttpException>(() => source.Select(DataSourceSelectArguments.Empty));
            Assert.Contains("code", error.Message);

            var replacement = new ColumnItem { Name = "code" };
            source.DataKeyNames["code"] = replacement;
            Assert.Same(replacement, source.DataKeyNames["code"]);
        }

        [Fact]
        public void TheForeignKeyBringsItsParentTableAndRelation()
        {
            var source = Products();
            SmartDataSourceParentTableInfoEventArgs parent = null;
            SmartDataSourceFKInfoEventArgs foreignKey = null;
            source.ParentTableInfo += (sender, e) => parent = e;
            source.FKInfo += (sender, e) => foreignKey = e;

            DataTable table = source.Select(DataSourceSelectArguments.Empty).Table;

            FieldSchema category = DbHelper.TryGetFieldSchema(table.Columns["category_id"]);
            Assert.Equal("fk_products_category", foreignKey.ForeignKeySystemName);
            Assert.Same(foreignKey.ForeignKeyDataRelation, category.FKDataRelation);
            Assert.Equal("categories", parent.ParentTableName);
            DataTable categories = category.FKDataRelation.ParentTable;
            Assert.Equal("`belbetix_example`.`categories`", categories.TableName);
            Assert.Equal(new[] { "Books", "Music", "Games" }, categories.Rows.Cast<DataRow>().Select(row => (string)row[DbHelper.CaptionColumnName]).ToArray());
            Assert.Equal("Books", table.Rows[0].GetParentRow(category.FKDataRelation)[DbHelper.CaptionColumnName]);
            Assert.Null(DbHelper.TryGetFieldSchema(table.Columns["name"]).FKDataRelation);
            Assert.Equal("price", DbHelper.TryGetFieldSchema(table.Columns["price"]).Caption);
        }

        [Fact]
        public void CachedRowsLastForTheSession()
        {
            var session = new CookieContainer();
            Func<string, string> categoryView = page => page.Substring(page.IndexOf("id=\"CategoryView\""));
            Assert.Contains("Books", categoryView(site.Get("Default.aspx", session)));
            Scalar("UPDATE categories SET name = 'Novels' WHERE id = 1");
            try
            {
                Assert.Contains("Books", categoryView(site.Get("Default.aspx", session)));
                Assert.Contains("Novels", categoryView(site.Get("Default.aspx")));
            }
            finally
            {
                Scalar("UPDATE categories SET name = 'Books' WHERE id = 1");
            }
        }
    }
}
