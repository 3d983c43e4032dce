/*
 * Each test leaves out required input and asserts the exact text that GRetail returns, where every
 * failed check adds one line ending in Environment.NewLine. The expected strings fix the order,
 * wording and stray spaces of those messages. The tests pass only if the check returns before any
 * connection is made.
 */
using System;
using System.Data;
using GearsLibrary;
using GearsRetail;
using Xunit;

namespace GearsRetail.Tests
{
    /// <summary>
    /// Checks that stop a call before the database. The connection points at a port where
    /// nothing listens, so reaching the database would throw.
    /// </summary>
    public class ParameterCheckTests
    {
        /// <summary>
        /// The port comes after the comma, and Connect Timeout=1 makes an accidental connection
        /// attempt fail quickly.
        /// </summary>
        private const string Nowhere = "Data Source=127.0.0.1,1;User ID=sa;Password=x;Encrypt=false;Connect Timeout=1";

        private static readonly string NL = Environment.NewLine;

        [Fact]
        public void SubmitReportsEveryMissingParameterTogether()
        {
            // Only the connection is set, so all four checks fail in this order, including Factor
            // being neither 1 nor -1.
            Gears.GearsParameter gp = new Gears.GearsParameter { _Connection = Nowhere };

            Assert.Equal("Parameter Docno must not be empty!" + NL + "Parameter UserID must not be empty!" + NL
                + "Parameter Transtype must not be empty!" + NL + "Parameter Factor must be 1 or -1 " + NL,
                GRetail.ChangeSRP_Submit(gp));
        }

        [Fact]
        public void ValidatorReportsBothMissingFields()
        {
            Gears.GearsParameter gp = new Gears.GearsParameter { _UserId = "u", _Factor = 1, _Connection = Nowhere };

            // Note the space before the newline after Transtype; the comparison is exact.
            Assert.Equal("Parameter DocNumber must not be empty!" + NL + "Parameter Transtype must not be empty! " + NL,
                GRetail.ChangeSRP_Validate(gp));
        }

        [Fact]
        public void RehireWithoutReferenceDateIsRefused()
        {
            // All other fields are valid, so the reference date is the only failing check.
            Gears.GearsParameter gp = new Gears.GearsParameter { _DocNo = "D", _TransType = "T", _UserId = "u", _Factor = 1, _Connection = Nowhere };

            Assert.Equal("Reference Date must have a value!" + NL, GRetail.EOCPromoPersonnel_Ribbon(gp, null));
            Assert.Equal("Reference Date must have a value!" + NL, GRetail.EOCPromoPersonnel_Ribbon(gp, ""));
        }

        [Fact]
        public void ImportReportsItsOwnChecks()
        {
            // An empty TransType and a table with no rows give two messages, and the second one
            // starts with a space.
            Assert.Equal("Parameter TransType Code must be supplied!" + NL + " data table must not be empty!" + NL,
                new GRetail().ImportExcelOIS("D", "", new DataTable()));
        }
    }
}
