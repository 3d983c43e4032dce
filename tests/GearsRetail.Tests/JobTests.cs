using System;
using System.Data;
using System.Data.SqlClient;
using GearsLibrary;
using GearsRetail;
using SqlServerStandIn;
using Xunit;

namespace GearsRetail.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in in this process on a free port, and points the library at it.
    /// </summary>
    public class StandInFixture
    {
        /// <summary>
        /// This is the object the server serves, so tests read posted state straight from it.
        /// </summary>
        public readonly RetailDatabase Database = new RetailDatabase();
        public readonly string Connection;

        public StandInFixture()
        {
            Connection = ConnectionTo(Database);
            GRetail._connectionString = Connection;
        }

        public static string ConnectionTo(RetailDatabase database)
        {
            return "Data Source=127.0.0.1," + new TdsServer(database).Start(0) + ";User ID=sa;Password=x;Encrypt=false";
        }
    }

    /// <summary>
    /// One test a job of GRetail.cs, through the real SqlClient, then the rules they rest on.
    /// </summary>
    public class JobTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// The expected reports put Environment.NewLine after every row, the header row included.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        private readonly StandInFixture _fixture;

        public JobTests(StandInFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Imports a document of two string columns, one row an item code, and returns its parameter.
        /// </summary>
        private Gears.GearsParameter Imported(string docNo, params string[] itemCodes)
        {
            DataTable _sheet = new DataTable();
            _sheet.Columns.Add("ItemCode");
            _sheet.Columns.Add("Quantity");
            foreach (string _code in itemCodes)
            {
                _sheet.Rows.Add(_code, "1");
            }
            // An empty item code makes a line whose first column is empty, which Validate later
            // reports. The import's own result is not checked here.
            new GRetail().ImportExcelOIS(docNo, "T", _sheet);
            return new Gears.GearsParameter { _DocNo = docNo, _TransType = "T", _UserId = "ana", _Factor = 1, _Connection = _fixture.Connection };
        }

        private void AssertPosted(string docNo, string by, string with, string extra = null)
        {
            Document _doc = _fixture.Database.Documents[docNo];
            Assert.True(_doc.Posted);
            // extra stays null unless the posting procedure has @RefDate, @RefDoc or @Umid.
            Assert.Equal(new[] { by, with, extra }, new[] { _doc.PostedBy, _doc.PostedWith, _doc.PostedExtra });
        }

        [Fact]
        public void ImportWidensTheTableAndPrefixesEachMessage()
        {
            DataTable _sheet = new DataTable();
            _sheet.Columns.Add("ItemCode");
            _sheet.Rows.Add("A1");
            _sheet.Rows.Add("");

            string _result = new GRetail().ImportExcelOIS("IMP-1", "T", _sheet);

            Assert.Equal("\nIMP-1: Line 2: the first column is empty.", _result);
            Assert.Equal(100, _sheet.Columns.Count);
            Assert.Equal(2, _fixture.Database.Documents["IMP-1"].Lines.Count);
        }

        [Fact]
        public void ValidateReportsTheDocumentsProblems()
        {
            // An empty string means nothing was reported: Report returns no rows when there are no
            // problems.
            Assert.Equal("", GRetail.StockRequisition_Validate(Imported("VAL-1", "A1")));
            Assert.Equal("Document VAL-2, sp_validate_StockRequisition:" + NL + "Line 1: the first column is empty." + NL,
                GRetail.StockRequisition_Validate(Imported("VAL-2", "")));
        }

        [Fact]
        public void SubmitPostsThroughSubmitProcedure()
        {
            Assert.Equal("", GRetail.SPIMS_Submit(Imported("SUB-1", "A1")));
            AssertPosted("SUB-1", "ana", "sp_submit_SPIMS");
        }

        [Fact]
        public void ApprovePostsThroughApproved()
        {
            Assert.Equal("", GRetail.SPSales_Submit(Imported("APP-1", "A1")));
            AssertPosted("APP-1", "ana", "sp_Approved");
        }

        [Fact]
        public void AccountingSubmitPostsThroughSubmitSales()
        {
            Assert.Equal("", GRetail.SPAccounting_Submit(Imported("ACC-1", "A1")));
            AssertPosted("ACC-1", "ana", "sp_SubmitSales");
        }

        [Fact]
        public void StoreTransferSubmitsWithThreeArguments()
        {
            // sp_submit_StoreTransfer has no @TransType, so Find skips the trans-type check for
            // it.
            Assert.Equal("", GRetail.StoreTransfer_Submit(Imported("STR-1", "A1")));
            AssertPosted("STR-1", "ana", "sp_submit_StoreTransfer");
        }

        [Fact]
        public void OutletSalesEncodingSubmitsAndSubmitsInitial()
        {
            Assert.Equal("", GRetail.OutletSalesEncoding_Submit(Imported("OSE-1", "A1")));
            AssertPosted("OSE-1", "ana", "sp_submit_OutletSalesEncoding");
            Assert.Equal("", GRetail.OutletSalesEncoding_SubmitInitial(Imported("OSE-2", "A1")));
            AssertPosted("OSE-2", "ana", "sp_submit_OutletSalesEncodingInitial");
        }

        [Fact]
        public void SubmitInitialDoesNotSubmitADocumentThatFailsValidation()
        {
            // The report names the validate procedure, and the document stays unposted, so a
            // failed validation stops the submit.
            Assert.Equal("Document OSE-3, sp_validate_OutletSalesEncoding:" + NL + "Line 1: the first column is empty." + NL,
                GRetail.OutletSalesEncoding_SubmitInitial(Imported("OSE-3", "")));
            Assert.False(_fixture.Database.Documents["OSE-3"].Posted);
        }

        [Fact]
        public void PromoPersonnelRibbonsEndAndRehire()
        {
            Assert.Equal("", GRetail.PromoPersonnel_Ribbon(Imported("PRO-1", "A1")));
            AssertPosted("PRO-1", "ana", "sp_EndOfContract");
            Assert.Equal("", GRetail.EOCPromoPersonnel_Ribbon(Imported("PRO-2", "A1"), "2026-12-01"));
            AssertPosted("PRO-2", "ana", "sp_RehirePromoPersonnel", "2026-12-01");
        }

        [Fact]
        public void GenerateSISplitsApproverAndUmidOutOfTheUser()
        {
            Gears.GearsParameter gp = Imported("GSI-1", "A1");
            // sp_Generate_AutoMultiDRSI has no @UserId, so PostedBy comes from @Approver ("boss")
            // and PostedExtra from @Umid ("UM-7"). The middle part is not checked.
            gp._UserId = "boss,desk,UM-7";

            Assert.Equal("", GRetail.GenerateSI(gp));
            AssertPosted("GSI-1", "boss", "sp_Generate_AutoMultiDRSI", "UM-7");
        }

        [Fact]
        public void POSCPOAPostsWithTheReferenceDocument()
        {
            Assert.Equal("", GRetail.POSCPOA(Imported("CPO-1", "A1"), "PO-9"));
            AssertPosted("CPO-1", "ana", "sp_POSCPOA", "PO-9");
        }

        [Fact]
        public void SecondSubmitIsReportedAndFactorMinusOneTakesItBack()
        {
            Gears.GearsParameter gp = Imported("TWO-1", "A1");
            Assert.Equal("", GRetail.ChangeSRP_Submit(gp));

            // A second post with factor 1 is refused. PostedExtra is null, so the message ends
            // right after the procedure name.
            Assert.Equal("Document TWO-1, sp_submit_ChangeSRP:" + NL + "Document TWO-1 was already posted by ana with sp_submit_ChangeSRP." + NL,
                GRetail.ChangeSRP_Submit(gp));

            // Factor -1 takes back the posting. A further -1 gets "is not posted", and Post still
            // leaves Posted false.
            gp._Factor = -1;
            Assert.Equal("", GRetail.ChangeSRP_Submit(gp));
            Assert.False(_fixture.Database.Documents["TWO-1"].Posted);
            Assert.Contains("Document TWO-1 is not posted.", GRetail.ChangeSRP_Submit(gp));
        }

        [Fact]
        public void WrongTransTypeIsReported()
        {
            Gears.GearsParameter gp = Imported("TT-1", "A1");
            gp._TransType = "X";

            // The report names sp_validate_InTransit, so the submit stopped at validation, and the
            // document stays unposted.
            Assert.Equal("Document TT-1, sp_validate_InTransit:" + NL + "Document TT-1 has trans type T, not X." + NL,
                GRetail.InTransit_Submit(gp));
            Assert.False(_fixture.Database.Documents["TT-1"].Posted);
        }

        [Fact]
        public void UnknownProcedureThrowsFromAValidatorAndTheConnectionStaysUsable()
        {
            // A server of its own, so removing the procedure does not touch the shared database of
            // the other tests.
            RetailDatabase _database = new RetailDatabase();
            _database.Procedures.Remove("sp_validate_ICN");
            Gears.GearsParameter gp = new Gears.GearsParameter { _DocNo = "D", _TransType = "T", _Connection = StandInFixture.ConnectionTo(_database) };

            SqlException _error = Assert.Throws<SqlException>(() => GRetail.IncomingCargoNotice_Validate(gp));
            Assert.Equal(2812, _error.Number);
            Assert.Equal("Could not find stored procedure 'sp_validate_ICN'.", _error.Message);
            // After the error, a second call with the same connection string must still get an
            // answer. D was never imported here, so it is reported as missing.
            Assert.Contains("Document D does not exist.", GRetail.InTransit_Validate(gp));
        }

        [Fact]
        public void QuoteInDocumentNumberArrivesIntact()
        {
            // Whether the number travels as a '' -escaped literal or as an RPC string, it must
            // arrive with one quote to match the imported document.
            Gears.GearsParameter gp = Imported("O'HARA-1", "A1");

            Assert.Equal("", GRetail.OtherAdjustment_Submit(gp));
            AssertPosted("O'HARA-1", "ana", "sp_submit_OutletOtherAdjustment");
        }
    }
}
