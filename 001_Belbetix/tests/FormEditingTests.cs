using System.Collections.Specialized;
using Xunit;

namespace Belbetix.Tests
{
    [Collection("ExampleSite")]
    public class FormEditingTests
    {
        private readonly ExampleSite site;

        public FormEditingTests(ExampleSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Clicks a button of the example's product form, with the given fields of the form.
        /// </summary>
        private string Click(string page, string button, params string[] fields)
        {
            var values = new NameValueCollection { { "ProductView$" + button + "Button", button } };
            for (int i = 0; i < fields.Length; i += 2)
                values["ProductView$" + fields[i]] = fields[i + 1];
            return site.PostBack("Default.aspx", page, values);
        }

        private static object Scalar(string sql)
        {
            return DataSourceTests.Scalar(sql);
        }

        [Fact]
        public void AnUpdateWritesTheTypedValuesAndKeepsTheKey()
        {
            try
            {
                string edit = Click(site.Get("Default.aspx"), "Edit");
                string saved = Click(edit, "Update", "NameControl$TextValue", "Road Atlas 2", "PriceControl$NumberValue", "14.25",
                    "ReleasedControl$DateValue", "4/2/2020", "CategoryControl$ForeignKeyValue", "3");

                Assert.Equal("Road Atlas 2|14.25|2020-04-02|3", Scalar(
                    "SELECT CONCAT_WS('|', name, price, released, category_id) FROM products WHERE id = 1"));
                Assert.Contains("<span class=\"sdbfValue\">Road Atlas 2</span>", saved);
                Assert.Contains("ProductView$EditButton", saved);
            }
            finally
            {
                Scalar("UPDATE products SET name = 'Road Atlas', price = 12.50, released = '2019-03-01', category_id = 1 WHERE id = 1");
            }
        }

        [Fact]
        public void AnInsertedRowTakesTheChosenParentKeyAndIsDeletedAgain()
        {
            string insert = Click(site.Get("Default.aspx"), "New");
            Click(insert, "Insert", "NameControl$TextValue", "Kite", "PriceControl$NumberValue", "5",
                "InStockControl$YesNoValue", "True", "CategoryControl$ForeignKeyValue", "2");
            Assert.Equal(2, Scalar("SELECT category_id FROM products WHERE name = 'Kite'"));

            string found = site.PostBack("Default.aspx", site.Get("Default.aspx"), new NameValueCollection { { "SearchText", "Kite" }, { "SearchButton", "Search" } });
            string deleted = Click(found, "Delete");
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM products WHERE name = 'Kite'"));
            Assert.Contains("No product found.", deleted);
        }

        [Fact]
        public void CancelLeavesTheRow()
        {
            string edit = Click(site.Get("Default.aspx"), "Edit");
            string cancelled = Click(edit, "Cancel", "NameControl$TextValue", "Changed");

            Assert.Equal("Road Atlas", Scalar("SELECT name FROM products WHERE id = 1"));
            Assert.Contains("<span class=\"sdbfValue\">Road Atlas</span>", cancelled);
        }

        [Fact]
        public void AnInvalidPageDoesNotUpdate()
        {
            string edit = Click(site.Get("Default.aspx"), "Edit");
            string refused = Click(edit, "Update", "NameControl$TextValue", "");

            Assert.Equal("Road Atlas", Scalar("SELECT name FROM products WHERE id = 1"));
            Assert.Contains("ProductView$UpdateButton", refused);
        }

        [Fact]
        public void ADatabaseErrorKeepsTheEditModeAndReachesTheErrorEvent()
        {
            string edit = Click(site.Get("Default.aspx"), "Edit");
            string failed = Click(edit, "Update", "NameControl$TextValue", "Chess Set");

            Assert.Contains(">Duplicate entry &#39;Chess Set&#39;</span>", failed);
            Assert.Contains("value=\"Chess Set\"", failed);
            Assert.Contains("ProductView$UpdateButton", failed);
            Assert.Equal("Road Atlas", Scalar("SELECT name FROM products WHERE id = 1"));
        }

        [Fact]
        public void ARowChangedMeanwhileIsNotOverwritten()
        {
            string edit = Click(site.Get("Default.aspx"), "Edit");
            Scalar("UPDATE products SET price = 99 WHERE id = 1");
            try
            {
                Click(edit, "Update", "PriceControl$NumberValue", "1");
                Assert.Equal(99m, Scalar("SELECT price FROM products WHERE id = 1"));
            }
            finally
            {
                Scalar("UPDATE products SET price = 12.50 WHERE id = 1");
            }
        }

        [Fact]
        public void WithoutRowsTheFormShowsItsOnEmptyDataChoice()
        {
            string page = site.Get("tests/Forms.aspx");

            Assert.Contains("name=\"InsertView$InsertName$TextValue\"", page);
            Assert.Contains("No row", page);
            Assert.DoesNotContain("TemplateView$TemplateName", page);
            Assert.DoesNotContain("HiddenView", page);
        }

        [Fact]
        public void AReadOnlyFieldGivesNoValue()
        {
            string page = site.Get("tests/Forms.aspx");
            string edit = site.PostBack("tests/Forms.aspx", page, new NameValueCollection { { "ProductView$EditButton", "Edit" } });
            string update = site.PostBack("tests/Forms.aspx", edit, new NameValueCollection { { "ProductView$UpdateButton", "Update" }, { "ProductView$ProductName$TextValue", "X" } });

            Assert.Contains("@id=-1;@name=X;@price=-1;@original_id=1;", update);
            Assert.Contains("Done: Update", update);
        }

        [Fact]
        public void ASelectErrorReachesTheViewsErrorEvent()
        {
            Assert.Contains("handled: Table 'belbetix_example.no_such_table' doesn't exist", site.Get("tests/Forms.aspx"));
        }
    }
}
