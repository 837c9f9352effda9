using System.Linq;
using ProviderSyntax;
using Xunit;

namespace Belbetix.Tests
{
    [Collection("ExampleSite")]
    public class ParameterSyntaxTests
    {
        private static string[] Names(string provider, string sql)
        {
            return ParameterSyntax.ExtractParameters(provider, sql).Select(p => p.Name).ToArray();
        }

        [Fact]
        public void NamedParametersAreFoundOnceOutsideQuotes()
        {
            Assert.Equal(new[] { "id", "name_2" },
                Names("MySql.Data.MySqlClient", "SELECT '@no', [@no] FROM t WHERE id=@id AND n=@name_2 OR id=@id AND x=@@IDENTITY AND y=@"));
        }

        [Fact]
        public void EachProviderHasItsOwnMarker()
        {
            Assert.Equal(new[] { "id" }, Names("System.Data.OracleClient", "SELECT * FROM t WHERE id=:id"));
            Assert.Equal(new[] { "?", "?" }, Names("System.Data.OleDb", "SELECT * FROM t WHERE a=? AND b=?"));
            Assert.Empty(Names("Other.Provider", "SELECT * FROM t WHERE a=@a"));
            Assert.Equal(new[] { "a" }, Names(null, "SELECT * FROM t WHERE a=@a"));
        }

        [Fact]
        public void AnUnclosedQuoteHidesTheRest()
        {
            Assert.Equal(new[] { "a" }, Names("System.Data.SqlClient", "SELECT * FROM t WHERE a=@a AND b='x @b"));
        }

        [Fact]
        public void MarkersAndNamesFollowTheProvider()
        {
            Assert.Equal("@", ParameterSyntax.GetParameterMarker("MySql.Data.MySqlClient"));
            Assert.Equal("", ParameterSyntax.GetParameterMarker("System.Data.OracleClient"));
            Assert.Equal(":id", ParameterSyntax.BuildParameterName("id", "System.Data.OracleClient"));
            Assert.Equal("?", ParameterSyntax.BuildParameterName("id", "System.Data.Odbc"));
            Assert.True(ParameterSyntax.SupportsNamedParameters(null));
            Assert.False(ParameterSyntax.SupportsNamedParameters("System.Data.Odbc"));
        }
    }
}
