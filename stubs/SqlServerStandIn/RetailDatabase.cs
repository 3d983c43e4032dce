// Stand-in for the SQL Server that holds the retail database; not part of the library.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    /// <summary>
    /// An error that SQL Server would raise. It reaches the client as an ERROR token, and
    /// SqlClient throws it as a SqlException with the same number and message.
    /// </summary>
    public class SqlServerError : Exception
    {
        public int Number;

        public SqlServerError(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    /// <summary>
    /// The value of a table-valued parameter: its column count and its rows, one string (or null)
    /// a column.
    /// </summary>
    public class TableValue
    {
        public int Columns;
        public List<string[]> Rows = new List<string[]>();
    }

    /// <summary>
    /// One retail document: its trans type, its imported lines, and whether, by whom, with which
    /// procedure and with which extra argument it was posted.
    /// </summary>
    public class Document
    {
        public string TransType;
        public List<string[]> Lines = new List<string[]>();
        public bool Posted;
        public string PostedBy;
        public string PostedWith;
        public string PostedExtra;
    }

    /// <summary>
    /// The retail database: the stored procedures that the library calls, and the documents they
    /// work on, kept in memory. Arguments bind by position, as SQL Server binds them.
    /// </summary>
    public class RetailDatabase
    {
        private static readonly string[] _validate = { "@DocNo", "@TransType" };
        private static readonly string[] _submit = { "@DocNo", "@UserId", "@Factor", "@TransType" };

        public readonly Dictionary<string, string[]> Procedures = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public readonly Dictionary<string, Document> Documents = new Dictionary<string, Document>();

        public RetailDatabase()
        {
            foreach (string _name in new[] { "SPSales", "SPSalesAccounting", "SPIMS", "CompetitorsData", "PulloutSlip",
                "OuletPhysicalCount", "OtherAdjustment", "PromoPersonnelData", "StoreActivity", "StoreContract",
                "SponsorshipContract", "ChangeSRP", "DiscountAuthorization", "OutletSalesEncoding", "ICN",
                "BatchAllocationOIS", "ManualAllocationOIS", "ChargeReceiptPO", "StockRequisition", "FloatingInv",
                "StockTransferRequest", "GenerateSI", "StoreTransfers", "StoreTransfer", "InTransit" })
            {
                Procedures["sp_validate_" + _name] = _validate;
            }
            foreach (string _name in new[] { "sp_submit_SPIMS", "sp_submit_CompetitorsData", "sp_submit_PulloutSlip",
                "sp_submit_StoreActivity", "sp_submit_StoreContract", "sp_submit_ChangeSRP", "sp_submit_OutletSalesEncoding",
                "sp_submit_OutletSalesEncodingInitial", "sp_submit_BatchAllocationOIS", "sp_submit_ManualAllocationOIS",
                "sp_submit_ChargeReceiptPO", "sp_submit_StockRequisition", "sp_submit_FloatingInv",
                "sp_submit_StockTransferRequest", "sp_submit_OutletPhysicalCount", "sp_submit_OutletOtherAdjustment",
                "sp_submit_StoreTransfers", "sp_submit_InTransit", "sp_SubmitSpecialSales", "sp_EndOfContract" })
            {
                Procedures[_name] = _submit;
            }
            Procedures["sp_submit_StoreTransfer"] = new[] { "@DocNo", "@UserId", "@Factor" };
            Procedures["sp_Approved"] = new[] { "@DocNo", "@UserId", "@TransType", "@Factor" };
            Procedures["sp_SubmitSales"] = new[] { "@DocNo", "@UserId" };
            Procedures["sp_RehirePromoPersonnel"] = new[] { "@DocNo", "@UserId", "@Factor", "@TransType", "@RefDate" };
            Procedures["sp_POSCPOA"] = new[] { "@DocNo", "@UserId", "@Factor", "@TransType", "@RefDoc" };
            Procedures["sp_Generate_AutoMultiDRSI"] = new[] { "@DocNo", "@Approver", "@Umid" };
            Procedures["sp_ImportGrid_Excel"] = new[] { "@Docnumber", "@TransType", "@tvpConversion" };
        }

        /// <summary>
        /// Runs one procedure and returns the rows of its one-column result set.
        /// </summary>
        public List<string> Call(string procedure, List<object> args)
        {
            if (!Procedures.TryGetValue(procedure, out string[] _names))
            {
                throw new SqlServerError(2812, "Could not find stored procedure '" + procedure + "'.");
            }
            if (args.Count > _names.Length)
            {
                throw new SqlServerError(8144, "Procedure or function " + procedure + " has too many arguments specified.");
            }
            if (args.Count < _names.Length)
            {
                throw new SqlServerError(201, "Procedure or function '" + procedure + "' expects parameter '" + _names[args.Count] + "', which was not supplied.");
            }

            Dictionary<string, object> _args = new Dictionary<string, object>();
            for (int i = 0; i < _names.Length; i++)
            {
                _args[_names[i]] = args[i];
            }

            lock (Documents)
            {
                if (_names.Contains("@tvpConversion"))
                {
                    return Import((string)_args["@Docnumber"] ?? "", (string)_args["@TransType"], (TableValue)_args["@tvpConversion"]);
                }
                if (_names == _validate)
                {
                    return Validate(procedure, (string)_args["@DocNo"], (string)_args["@TransType"]);
                }
                return Post(procedure, _args);
            }
        }

        /// <summary>
        /// sp_ImportGrid_Excel: the rows become the lines of an open document, and one row comes
        /// back a line, empty when the line's first column is filled.
        /// </summary>
        private List<string> Import(string docNo, string transType, TableValue table)
        {
            if (table.Columns != 100)
            {
                throw new SqlServerError(50000, "Trying to pass a table-valued parameter with " + table.Columns
                    + " column(s) where the corresponding user-defined table type requires 100 column(s).");
            }

            Documents.TryGetValue(docNo, out Document _doc);
            if (_doc != null && _doc.Posted)
            {
                return new List<string> { "Document " + docNo + " is posted and can't be imported again." };
            }
            if (_doc == null)
            {
                _doc = new Document();
                Documents[docNo] = _doc;
            }
            _doc.TransType = transType;
            _doc.Lines = table.Rows;
            return _doc.Lines.Select(LineMessage).ToList();
        }

        /// <summary>
        /// Empty when the line's first column is filled, else a message naming the line number.
        /// </summary>
        private static string LineMessage(string[] line, int index)
        {
            return string.IsNullOrEmpty(line[0]) ? "Line " + (index + 1) + ": the first column is empty." : "";
        }

        /// <summary>
        /// sp_validate_: the document must exist, have the trans type given, and have every
        /// line's first column filled.
        /// </summary>
        private List<string> Validate(string procedure, string docNo, string transType)
        {
            List<string> _problems = new List<string>();
            Document _doc = Find(docNo, transType, _problems);
            if (_doc != null)
            {
                _problems.AddRange(_doc.Lines.Select(LineMessage).Where(m => m != ""));
            }
            return Report(docNo, procedure, _problems);
        }

        /// <summary>
        /// The posting procedures: factor 1 (or no factor) posts an open document, factor -1
        /// takes back the posting of a posted one.
        /// </summary>
        private List<string> Post(string procedure, Dictionary<string, object> args)
        {
            List<string> _problems = new List<string>();
            string _docNo = (string)args["@DocNo"];
            Document _doc = Find(_docNo, args.ContainsKey("@TransType") ? (string)args["@TransType"] : null, _problems);
            string _factor = args.ContainsKey("@Factor") ? (string)args["@Factor"] : "1";
            if (_factor != "1" && _factor != "-1")
            {
                _problems.Add("Factor " + _factor + " must be 1 or -1.");
            }

            if (_problems.Count == 0 && _factor == "1")
            {
                if (_doc.Posted)
                {
                    _problems.Add("Document " + _docNo + " was already posted by " + _doc.PostedBy + " with " + _doc.PostedWith
                        + (_doc.PostedExtra == null ? "." : " (" + _doc.PostedExtra + ")."));
                }
                else
                {
                    _doc.Posted = true;
                    _doc.PostedBy = (string)(args.ContainsKey("@UserId") ? args["@UserId"] : args["@Approver"]);
                    _doc.PostedWith = procedure;
                    _doc.PostedExtra = (string)new[] { "@RefDate", "@RefDoc", "@Umid" }.Where(args.ContainsKey).Select(n => args[n]).FirstOrDefault();
                }
            }
            else if (_problems.Count == 0)
            {
                if (!_doc.Posted)
                {
                    _problems.Add("Document " + _docNo + " is not posted.");
                }
                _doc.Posted = false;
            }
            return Report(_docNo, procedure, _problems);
        }

        /// <summary>
        /// Finds the document, reporting a missing one or one of another trans type (when one is
        /// given).
        /// </summary>
        private Document Find(string docNo, string transType, List<string> problems)
        {
            if (!Documents.TryGetValue(docNo ?? "", out Document _doc))
            {
                problems.Add("Document " + docNo + " does not exist.");
                return null;
            }
            if (transType != null && _doc.TransType != transType)
            {
                problems.Add("Document " + docNo + " has trans type " + _doc.TransType + ", not " + transType + ".");
                return null;
            }
            return _doc;
        }

        /// <summary>
        /// No rows when there is nothing to report, else a first row naming the document and the
        /// procedure, then one row a problem.
        /// </summary>
        private static List<string> Report(string docNo, string procedure, List<string> problems)
        {
            if (problems.Count == 0)
            {
                return problems;
            }
            problems.Insert(0, "Document " + docNo + ", " + procedure + ":");
            return problems;
        }
    }
}
