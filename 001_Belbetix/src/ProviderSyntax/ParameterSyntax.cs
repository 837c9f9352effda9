/*
 * Finds the parameters a provider's SQL text refers to, and builds provider-specific parameter
 * names and markers. The static constructor creates three shared syntax instances. They differ in
 * marker character, system-variable prefix, whether parameters are named, and which extra
 * characters a name may contain. The static methods choose an instance by the lowercased provider
 * name and treat a null or empty name as System.Data.SqlClient. DoSqlParameters does the parsing
 * in one pass over the text: it skips quoted regions and collects either distinct named parameters
 * or one positional entry per marker.
 */
using System;
using System.Collections;
using System.Web.UI.WebControls;
using System.Collections.Specialized;

namespace ProviderSyntax {
    /// <summary>
    /// Provider-specific parameter syntax and parsing of parameters from SQL text.
    /// </summary>
    internal class ParameterSyntax {
        private static readonly ParameterSyntax sqlSyntax;
        private static readonly ParameterSyntax oracleSyntax;
        private static readonly ParameterSyntax otherSyntax;
        /// <summary>
        /// The character that starts a parameter in the SQL text. For the positional syntax it is
        /// also the name given to every parameter found.
        /// </summary>
        private char sqlParamMarker;
        private bool namedParameters;
        private string sqlSysMarker;
        /// <summary>
        /// Pairs whose contents are skipped while parsing, so markers inside string literals or
        /// bracketed identifiers are not read as parameters.
        /// </summary>
        private QuotePair[] regionChars;
        /// <summary>
        /// Characters, besides letters and digits, that may continue a parameter name.
        /// </summary>
        private string additionalNameSymbols = string.Empty;

        public ParameterSyntax(char paramterPrefix, string systemPrefix, bool bNamedParameters, string strAdditionalNameSymbols, QuotePair[] regionChars) {
            this.sqlParamMarker = paramterPrefix;
            this.namedParameters = bNamedParameters;
            this.additionalNameSymbols = strAdditionalNameSymbols;
            this.regionChars = regionChars;
            this.sqlSysMarker = systemPrefix;
        }

        static ParameterSyntax() {
            // SqlClient and MySql syntax: '@' is the marker, '@@' starts a system variable, and
            // names may also contain '_', '#' and '$'.
            sqlSyntax = new ParameterSyntax('@', "@", true, "_#$", new QuotePair[] {
                new QuotePair('"', '"'),
                new QuotePair('\'', '\''),
                new QuotePair('[', ']')
            });
            oracleSyntax = new ParameterSyntax(':', null, true, "_", new QuotePair[] {
                new QuotePair('"', '"'),
                new QuotePair('\'', '\''),
                new QuotePair('[', ']')
            });
            // Positional syntax for ODBC and OLE DB: each '?' is a parameter, and no name is read
            // after it.
            otherSyntax = new ParameterSyntax('?', null, false, "", new QuotePair[] {
                new QuotePair('"', '"'),
                new QuotePair('\'', '\''),
                new QuotePair('[', ']')
            });
        }

        /// <summary>
        /// Returns the parameters found in commandText for this provider. An unknown provider
        /// yields an empty array instead of an error, and null text is parsed as empty.
        /// </summary>
        public static Parameter[] ExtractParameters(string providerName, string commandText) {
            if (string.IsNullOrEmpty(providerName)) {
                providerName = "System.Data.SqlClient";
            }
            if (string.IsNullOrEmpty(commandText)) {
                commandText = string.Empty;
            }
            string name = providerName.ToLowerInvariant();
            if (name == "system.data.sqlclient" || name == "mysql.data.mysqlclient") {
                return sqlSyntax.DoSqlParameters(commandText);
            }
            if (name == "system.data.oracleclient") {
                return oracleSyntax.DoSqlParameters(commandText);
            }
            if (name == "system.data.odbc" || name == "system.data.oledb") {
                return otherSyntax.DoSqlParameters(commandText);
            }
            else {
                return new Parameter[0];
            }
        }

        /// <summary>
        /// Unknown providers fall through to the positional syntax, so they report false.
        /// </summary>
        public static bool SupportsNamedParameters(string providerName) {
            if (string.IsNullOrEmpty(providerName)) {
                providerName = "System.Data.SqlClient";
            }
            string name = providerName.ToLowerInvariant();
            if (name == "system.data.sqlclient" || name == "mysql.data.mysqlclient") {
                return sqlSyntax.namedParameters;
            }
            else if (name == "system.data.oracleclient") {
                return oracleSyntax.namedParameters;
            }
            return otherSyntax.namedParameters;
        }

        /// <summary>
        /// Returns the prefix that SmartCommandBuilder puts in front of select parameter names when
        /// it creates DbParameter objects. It is '@' for SqlClient and MySql and empty for every
        /// other provider, Oracle included.
        /// </summary>
        public static string GetParameterMarker(string providerName) {
            if (string.IsNullOrEmpty(providerName)) {
                providerName = "System.Data.SqlClient";
            }
            string name = providerName.ToLowerInvariant();
            if (name == "system.data.sqlclient") {
                return "@";
            }
            if (name == "system.data.oracleclient") {
                return String.Empty;
            }
            if (name == "mysql.data.mysqlclient") {
                return "@";
            }
            return String.Empty;
        }
        /// <summary>
        /// Formats the name of the parameter.
        /// </summary>
        /// <param name="basicName">Name of the basic.</param>
        /// <param name="providerName">Name of the provider.</param>
        internal static string BuildParameterName(string basicName, string providerName) {
            if (string.IsNullOrEmpty(providerName)) {
                providerName = "System.Data.SqlClient";
            }
            string name = providerName.ToLowerInvariant();
            // Builds the placeholder written into generated SQL. For example, 'Id' becomes '@Id'
            // for SqlClient or MySql and ':Id' for Oracle; every other provider gets a bare '?'
            // and basicName is dropped.
            if (name == "system.data.sqlclient" || name == "mysql.data.mysqlclient") {
                return "@" + basicName;
            }
            if (name == "system.data.oracleclient") {
                return ":" + basicName;
            }
            return "?";
        }
        /// <summary>
        /// Finds the parameters in the SQL command.
        /// </summary>
        /// <param name="sqlCommand">The SQL command.</param>
        private Parameter[] DoSqlParameters(string sqlCommand) {
            // haveParams records names already added, so a named parameter used twice is returned
            // once, in order of first use.
            ArrayList parameters = new ArrayList();
            StringCollection haveParams = new StringCollection();
            int lenghtSQL = sqlCommand.Length;
            int curPos = 0;
            while (curPos < lenghtSQL) {
                char curChar = sqlCommand[curPos];
                char closeChar;
                if (IsValidOpenChar(curChar, out closeChar)) {
                    // An opening quote in the last position has nothing to close, so scanning
                    // stops and the parameters found so far are returned.
                    if (curPos == lenghtSQL - 1) {
                        break;
                    }
                    // Jumps to the matching close character. For example, in WHERE a = '@x' the
                    // text '@x' lies inside the quotes and is never read as a parameter.
                    curPos = sqlCommand.IndexOf(closeChar, curPos + 1);
                    // An unclosed region ends the scan, and the parameters found before it are
                    // kept.
                    if (curPos == -1) {
                        return (Parameter[])parameters.ToArray(typeof(Parameter));
                    }
                    // Steps past the close character; otherwise a quote that both opens and
                    // closes, like ' or ", would be taken as a new opening.
                    curPos++;
                } else if (IsValidParamChar(curChar)) {
                    // Positional syntax adds one entry per marker, so 'a = ? AND b = ?' yields two
                    // entries, both named '?'.
                    if (!namedParameters) {
                        parameters.Add(new Parameter(sqlParamMarker.ToString()));
                        curPos++;
                        continue;
                    } else {
                        int startPos = curPos;
                        bool firstCharIsDetected = false;
                        // Steps over the marker; the name starts at startPos + 1.
                        curPos++;
                        if (curPos < lenghtSQL && !string.IsNullOrEmpty(sqlSysMarker)) {
                            // A system prefix directly after the marker, as in @@ROWCOUNT, marks a
                            // system variable. Its name is still consumed below so its letters are
                            // not rescanned, but nothing is added.
                            firstCharIsDetected = sqlCommand.IndexOf(sqlSysMarker, curPos) == curPos;
                        }
                        if (firstCharIsDetected) {
                            curPos += sqlSysMarker.Length;
                        }

                        while (curPos < lenghtSQL && IsValidParamName(sqlCommand[curPos])) {
                            ++curPos;
                        }

                        // A bare marker with no name character after it adds nothing. curPos has
                        // already moved past the marker, so the loop still advances.
                        if (!firstCharIsDetected && curPos > (startPos + 1)) {
                            string paramName = sqlCommand.Substring(startPos + 1, curPos - (startPos + 1));
                            if (!haveParams.Contains(paramName)) {
                                parameters.Add(new Parameter(paramName));
                                haveParams.Add(paramName);
                            }
                        }
                    }
                } else {
                    ++curPos;
                }
            }

            return (Parameter[])parameters.ToArray(typeof(Parameter));
        }
        /// <summary>
        /// Determines whether [is valid param char] [the specified ch].
        /// </summary>
        /// <param name="ch">The ch.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid param char] [the specified ch]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValidParamChar(char ch) {
            return ch == sqlParamMarker;
        }
        /// <summary>
        /// Determines whether [is valid open char] [the specified open char].
        /// </summary>
        /// <param name="openChar">The open char.</param>
        /// <param name="closeChar">The close char.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid open char] [the specified open char]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValidOpenChar(char openChar, out char closeChar) {
            // closeChar must be assigned on every path. '_' is only a filler, and the caller
            // ignores it when false is returned.
            closeChar = '_';
            foreach (QuotePair pair in regionChars) {
                if (pair.StartChar == openChar) {
                    closeChar = pair.EndChar;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Determines whether [is valid param name] [the specified test char].
        /// </summary>
        /// <param name="testChar">The test char.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid param name] [the specified test char]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValidParamName(char testChar) {
            // Char.IsLetterOrDigit accepts Unicode letters and digits, not only ASCII ones.
            if (Char.IsLetterOrDigit(testChar)) {
                return true;
            }
            char ch;
            for (int i = 0; i < additionalNameSymbols.Length; i++) {
                ch = additionalNameSymbols[i];
                if (testChar == ch) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A pair of characters that open and close a quoted region.
        /// </summary>
        public struct QuotePair {
            /// <summary>
            /// StartChar opens a region and EndChar closes it. The two can be the same character,
            /// as with quotes.
            /// </summary>
            public char StartChar;
            public char EndChar;

            public QuotePair(char start, char end) {
                this.StartChar = start;
                this.EndChar = end;
            }

            static QuotePair() {
            }
        }
    }
}
