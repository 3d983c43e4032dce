 /*
  * Runs SQL Server stored procedures that validate and submit business documents, and turns the
  * rows they return into one newline-separated message string, where an empty string means nothing
  * was reported. Most methods come in pairs. A _Validate method checks that the GearsParameter
  * carries a document number and a transaction type, then executes a validation procedure through
  * Gears.RetriveData2 on gp._Connection. Most submit methods repeat those checks, add user id and
  * factor, call their _Validate method, and run the submit procedure only when validation returned
  * empty. Command text is built by concatenating values that pass through SqlQuote. The static
  * _connectionString is read only by ImportExcelOIS, which opens its own SqlConnection instead of
  * using gp._Connection.
  */
 using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Security;
using GearsLibrary;
using GearsParameter = GearsLibrary.Gears.GearsParameter;

namespace GearsRetail
{
    /// <summary>
    /// Every member except ImportExcelOIS is static, so callers invoke the static methods directly
    /// and need an instance only for ImportExcelOIS.
    /// </summary>
    public class GRetail
    {
        /// <summary>
        /// Must be assigned before ImportExcelOIS runs, because that method builds its
        /// SqlConnection from this value; no GearsParameter-based method reads it. Being public and
        /// static, one assignment is shared by every caller in the process.
        /// </summary>
        public static string _connectionString;

        /// <summary>
        /// Returns _connectionString unchanged, so a null or empty value reaches the SqlConnection
        /// constructor as it is.
        /// </summary>
        public static string ConnectionString()
        {
            return _connectionString;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between the quote marks of a T-SQL string
        /// literal in the EXECUTE text built below. For example, O'Neil becomes O''Neil, and the
        /// literal 'O''Neil' reaches the procedure as O'Neil. A null stays null, and C# string
        /// concatenation then contributes nothing, so the argument is sent as ''.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Sales
        /// <summary>
        /// Checks a document against sp_validate_SPSales and returns that procedure's messages;
        /// SPSales_Submit calls it before approving. A missing DocNo or TransType returns parameter
        /// messages without touching the database, and both are listed when both are missing.
        /// </summary>
        public static string SPSales_Validate(GearsParameter gp)
        {
            // Messages accumulate one per line, each ending with Environment.NewLine, so a caller
            // can display the result as it is.
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                // Validate methods word this as DocNumber while submit methods say Docno, and the
                // transaction type message here has a space before the line break. Callers that
                // match on the text need the exact form.
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            // Returning here keeps an empty document number or type from being sent to the
            // procedure as an empty literal.
            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // Arguments are positional: document number first, transaction type second.
                _Sql = "EXECUTE sp_validate_SPSales '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                // RetriveData2 receives the finished command text and the connection carried by
                // gp; the table it returns is read only through its Msg column.
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                // Rows are copied into Msg only when the procedure returns two or more of them;
                // with zero rows or one row, Msg stays empty. For three rows, Msg ends up as three
                // lines in result order.
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            // An empty string tells SPSales_Submit that it may go on to sp_Approved.
            return Msg;
        }

        /// <summary>
        /// Approves a sales document. It checks four parameters, runs SPSales_Validate, and
        /// executes sp_Approved only if validation returned empty. The result is the parameter
        /// messages, the validation messages, or the rows from sp_Approved, and never a mix of
        /// these, because each later stage runs only while Msg is still empty.
        /// </summary>
        public static string SPSales_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            // A Factor of zero is rejected. The value is later written into the command text
            // inside quotes, so -1 is sent as '-1'.
            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            // All four checks run before this return, so a caller missing several values sees
            // every message at once.
            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // The validation result replaces Msg; any non-empty text skips the approval block
                // below.
                Msg = SPSales_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // sp_Approved takes document number, user id, transaction type and factor in that
                // order. Most sp_submit_ calls further down put factor before transaction type
                // instead, so a call copied between the two families needs its arguments
                // reordered.
                _Sql = "EXECUTE sp_Approved '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "','" + SqlQuote(gp._TransType) + "','" + gp._Factor + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Same local checks as SPSales_Validate, but the database check is
        /// sp_validate_SPSalesAccounting. SPAccounting_Submit goes ahead only when this returns
        /// empty.
        /// </summary>
        public static string SPAccounting_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_SPSalesAccounting '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Requires TransType and a non-zero Factor like the other submit methods, yet the
        /// procedure it finally runs receives only document number and user id. TransType reaches
        /// the database only through the SPAccounting_Validate call.
        /// </summary>
        public static string SPAccounting_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // Runs the accounting validation rather than SPSales_Validate, so the two sales
                // paths check documents with different procedures.
                Msg = SPAccounting_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // sp_SubmitSales gets two arguments: for document D1 and user U1 the text is
                // EXECUTE sp_SubmitSales 'D1','U1'.
                _Sql = "EXECUTE sp_SubmitSales '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }
        #endregion Sales

        #region IMS
        /// <summary>
        /// Validates an IMS document with sp_validate_SPIMS. Only document number and transaction
        /// type are required; user id and factor are neither checked nor sent.
        /// </summary>
        public static string SPIMS_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_SPIMS '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits an IMS document through sp_submit_SPIMS, but only after SPIMS_Validate has
        /// returned an empty string.
        /// </summary>
        public static string SPIMS_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // Runs only when all four local checks passed, because any message returned
                // earlier.
                Msg = SPIMS_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // The sp_submit_ procedures take document number, user id, factor, transaction
                // type. For DocNo D1, user U1, Factor 1 and type T, the text is EXECUTE
                // sp_submit_SPIMS 'D1','U1','1','T'.
                _Sql = "EXECUTE sp_submit_SPIMS '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }
        #endregion IMS

        #region Marketing
        /// <summary>
        /// Runs sp_validate_CompetitorsData for the document; its result decides whether
        /// CompetitorsData_Submit continues.
        /// </summary>
        public static string CompetitorsData_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_CompetitorsData '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Calls sp_submit_CompetitorsData, in document, user, factor, type order, once
        /// CompetitorsData_Validate returns empty.
        /// </summary>
        public static string CompetitorsData_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // Validation is reached only after the local checks pass, so the database is not
                // queried when a required field is missing.
                Msg = CompetitorsData_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_CompetitorsData '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }
        #endregion Marketing

        #region Encoding
        /// <summary>
        /// Checks a pullout slip through sp_validate_PulloutSlip, with the same two-field
        /// precondition as every _Validate method in this class.
        /// </summary>
        public static string PulloutSlip_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_PulloutSlip '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_OuletPhysicalCount. OutletPhysicalCount_Submit, further down, calls
        /// this method by this exact name, so renaming it means updating that call too.
        /// </summary>
        public static string OuletPhysicalCount_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_OuletPhysicalCount '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits a pullout slip through sp_submit_PulloutSlip after PulloutSlip_Validate passes.
        /// </summary>
        public static string PulloutSlip_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = PulloutSlip_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // The factor goes third and the transaction type fourth, as in the other
                // sp_submit_ calls.
                _Sql = "EXECUTE sp_submit_PulloutSlip '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Validation half of the other-adjustment pair. OtherAdjustment_Submit, which follows
        /// OutletPhysicalCount_Submit, calls it before running its submit procedure.
        /// </summary>
        public static string OtherAdjustment_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_OtherAdjustment'" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Validates promo personnel data through sp_validate_PromoPersonnelData, using the usual
        /// document number and transaction type.
        /// </summary>
        public static string PromoPersonnelData_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_PromoPersonnelData '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Executes sp_EndOfContract right after the four parameter checks, with no _Validate call
        /// in between. The only database messages returned are the rows this procedure produces.
        /// </summary>
        public static string PromoPersonnel_Ribbon(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";
            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // Arguments follow the sp_submit_ order: document, user, factor, transaction type.
                _Sql = "EXECUTE sp_EndOfContract '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Like PromoPersonnel_Ribbon, but runs sp_RehirePromoPersonnel and needs a fifth value,
        /// refdtp. That value is sent as a quoted string exactly as received, with no parsing or
        /// formatting here, so the text must already be in a form the procedure accepts.
        /// </summary>
        public static string EOCPromoPersonnel_Ribbon(GearsParameter gp, string refdtp)
        {
            String Msg = "";
            String _Sql = "";
            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }
            // An empty reference date is reported together with any other missing parameters, not
            // on its own.
            if (string.IsNullOrEmpty(refdtp))
            {
                Msg = Msg + "Reference Date must have a value!" + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // For refdtp 2020-01-31, the last argument is sent as '2020-01-31', after the
                // transaction type.
                _Sql = "EXECUTE sp_RehirePromoPersonnel '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "','" + SqlQuote(refdtp) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_StoreActivity; StoreActivity_Submit continues only when this returns
        /// empty.
        /// </summary>
        public static string StoreActivity_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_StoreActivity '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits a store activity with sp_submit_StoreActivity once StoreActivity_Validate
        /// returns empty.
        /// </summary>
        public static string StoreActivity_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = StoreActivity_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_StoreActivity '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_StoreContract for the document and transaction type.
        /// </summary>
        public static string StoreContract_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_StoreContract '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits a store contract with sp_submit_StoreContract, gated by StoreContract_Validate.
        /// </summary>
        public static string StoreContract_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = StoreContract_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_StoreContract '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_SponsorshipContract; SponsorshipContract_Submit depends on an empty
        /// result.
        /// </summary>
        public static string SponsorshipContract_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_SponsorshipContract '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Validates with its own procedure but approves through the shared sp_Approved, the same
        /// procedure SPSales_Submit and IncomingCargoNotice_Submit call with the same argument
        /// list. A change to that argument list has to be made in all three places.
        /// </summary>
        public static string SponsorshipContract_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = SponsorshipContract_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // Same document, user, type, factor order as the other sp_Approved calls.
                _Sql = "EXECUTE sp_Approved '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "','" + SqlQuote(gp._TransType) + "','" + gp._Factor + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_ChangeSRP for the document; ChangeSRP_Submit depends on it.
        /// </summary>
        public static string ChangeSRP_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_ChangeSRP '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits through sp_submit_ChangeSRP after ChangeSRP_Validate returns empty.
        /// </summary>
        public static string ChangeSRP_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = ChangeSRP_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_ChangeSRP '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_DiscountAuthorization; DiscountAuthorization_Submit continues only on
        /// an empty result.
        /// </summary>
        public static string DiscountAuthorization_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_DiscountAuthorization '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// After DiscountAuthorization_Validate passes, submits through sp_SubmitSpecialSales. That
        /// name does not follow the sp_submit_ pattern, but it takes the same document, user,
        /// factor, type order.
        /// </summary>
        public static string DiscountAuthorization_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = DiscountAuthorization_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_SubmitSpecialSales '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// OutletSalesEncoding_SubmitInitial calls this before submitting;
        /// OutletSalesEncoding_Submit does not.
        /// </summary>
        public static string OutletSalesEncoding_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_OutletSalesEncoding '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Executes sp_submit_OutletSalesEncoding directly after the four parameter checks, without
        /// calling OutletSalesEncoding_Validate.
        /// </summary>
        public static string OutletSalesEncoding_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_OutletSalesEncoding '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Validates with OutletSalesEncoding_Validate, then runs
        /// sp_submit_OutletSalesEncodingInitial with the usual four arguments.
        /// </summary>
        public static string OutletSalesEncoding_SubmitInitial(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = OutletSalesEncoding_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_OutletSalesEncodingInitial '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                // The only call in this class to Gears.RetriveData3 instead of RetriveData2. The
                // returned table is still read by its Msg column, and only when it has two or more
                // rows.
                DataTable _table = Gears.RetriveData3(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }

            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_ICN for the document; IncomingCargoNotice_Submit relies on an empty
        /// result.
        /// </summary>
        public static string IncomingCargoNotice_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_ICN'" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Approves through sp_Approved, in document, user, type, factor order, rather than through
        /// a dedicated submit procedure.
        /// </summary>
        public static string IncomingCargoNotice_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = IncomingCargoNotice_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_Approved '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "','" + SqlQuote(gp._TransType) + "','" + gp._Factor + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_BatchAllocationOIS; BatchAllocationOIS_Submit is gated by it.
        /// </summary>
        public static string BatchAllocationOIS_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_BatchAllocationOIS '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits a batch allocation with sp_submit_BatchAllocationOIS after validation returns
        /// empty.
        /// </summary>
        public static string BatchAllocationOIS_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = BatchAllocationOIS_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_BatchAllocationOIS '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_ManualAllocationOIS for the document and type.
        /// </summary>
        public static string ManualAllocationOIS_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_ManualAllocationOIS '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits a manual allocation with sp_submit_ManualAllocationOIS, gated by
        /// ManualAllocationOIS_Validate.
        /// </summary>
        public static string ManualAllocationOIS_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = ManualAllocationOIS_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_ManualAllocationOIS '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_ChargeReceiptPO; ChargeReceiptPO_Submit depends on an empty result.
        /// </summary>
        public static string ChargeReceiptPO_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_ChargeReceiptPO '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits through sp_submit_ChargeReceiptPO after ChargeReceiptPO_Validate passes.
        /// </summary>
        public static string ChargeReceiptPO_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = ChargeReceiptPO_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_ChargeReceiptPO '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_StockRequisition for the document and transaction type.
        /// </summary>
        public static string StockRequisition_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_StockRequisition '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits a stock requisition with sp_submit_StockRequisition once
        /// StockRequisition_Validate returns empty.
        /// </summary>
        public static string StockRequisition_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = StockRequisition_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_StockRequisition '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_FloatingInv. The early return below has no braces but behaves like the
        /// braced returns elsewhere.
        /// </summary>
        public static string FloatingInv_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
                return Msg;

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_FloatingInv '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }

            return Msg;
        }

        /// <summary>
        /// Submits through sp_submit_FloatingInv after FloatingInv_Validate returns empty.
        /// </summary>
        public static string FloatingInv_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = FloatingInv_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_FloatingInv '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_StockTransferRequest; StockTransferRequest_Submit depends on it.
        /// </summary>
        public static string StockTransferRequest_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_StockTransferRequest '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits through sp_submit_StockTransferRequest, gated by StockTransferRequest_Validate.
        /// </summary>
        public static string StockTransferRequest_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = StockTransferRequest_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_StockTransferRequest'" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }

            return Msg;
        }

        /// <summary>
        /// Submits an outlet physical count. It runs OuletPhysicalCount_Validate and, only if that
        /// returns empty, sp_submit_OutletPhysicalCount.
        /// </summary>
        public static string OutletPhysicalCount_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = OuletPhysicalCount_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_OutletPhysicalCount'" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Validates with OtherAdjustment_Validate but submits through
        /// sp_submit_OutletOtherAdjustment, so the two procedure names do not share a stem. Search
        /// for both when changing this document type.
        /// </summary>
        public static string OtherAdjustment_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = OtherAdjustment_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_OutletOtherAdjustment'" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Checks the document with sp_validate_GenerateSI. It requires TransType even though
        /// GenerateSI neither checks nor sends one, so callers of GenerateSI must set TransType or
        /// they get this method's message back.
        /// </summary>
        public static string GenerateSI_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_GenerateSI '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Generates documents through sp_Generate_AutoMultiDRSI. Only DocNo and UserId are checked
        /// here, and Factor is not used. UserId must hold comma-separated values, which are split
        /// below.
        /// </summary>
        public static string GenerateSI(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";
            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // A missing TransType is first reported here, through GenerateSI_Validate's
                // message.
                Msg = GenerateSI_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // The approver is everything before the first comma, so UserId 'A,B,C' gives 'A'.
                // With no comma, IndexOf returns -1 and Substring(0, -1) throws
                // ArgumentOutOfRangeException, which this method does not catch.
                string _approver = gp._UserId.Substring(0, gp._UserId.IndexOf(","));
                // _umid is everything after the last comma: 'A,B,C' gives 'C', and 'A,C' also
                // gives 'C'. A trailing comma, as in 'A,', gives an empty string.
                string _umid = gp._UserId.Substring(gp._UserId.LastIndexOf(',') + 1);

                // Three arguments, document number, approver and _umid, each passed through
                // SqlQuote.
                _Sql = "EXECUTE sp_Generate_AutoMultiDRSI '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(_approver) + "','" + SqlQuote(_umid) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }

            return Msg;
        }
        #endregion Encoding

        #region POS CPOA
        /// <summary>
        /// Runs sp_POSCPOA with the four standard values plus RefDoc as a fifth quoted argument.
        /// There is no validation-procedure step, and RefDoc is not checked, so a null or empty
        /// RefDoc is sent as ''.
        /// </summary>
        public static string POSCPOA(GearsParameter gp, string RefDoc)
        {
            String Msg = "";
            String _Sql = "";
            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            // Checks run in a different order here, so the Factor message comes before the
            // TransType message when both are missing.
            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty" + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // Argument order is document, user, factor, transaction type, then RefDoc.
                _Sql = "EXECUTE sp_POSCPOA '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "','" + SqlQuote(RefDoc) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }
        #endregion POS CPOA

        #region Store Transfers

        /// <summary>
        /// Runs sp_validate_StoreTransfers, the plural procedure. StoreTransfers_Submit uses it,
        /// while the singular StoreTransfer pair below uses different procedures.
        /// </summary>
        public static string StoreTransfers_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_StoreTransfers '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits through sp_submit_StoreTransfers with four arguments. The singular
        /// StoreTransfer_Submit below calls another procedure and sends only three.
        /// </summary>
        public static string StoreTransfers_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = StoreTransfers_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_submit_StoreTransfers '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Sends every row of CP for one document to sp_ImportGrid_Excel in a single call. It
        /// returns the messages the procedure reports, each on its own line and prefixed with the
        /// document number, or the messages of its own checks when those stop it before the call.
        /// An empty string means nothing was reported. Unlike the other members,
        /// this is an instance method. It opens its own connection from ConnectionString() and does
        /// not use a GearsParameter connection.
        /// </summary>
        public string ImportExcelOIS(string Docnumber, string TransType, System.Data.DataTable CP)
        {
            // Msg holds this method's own check failures, and DocErrornumber holds what the
            // procedure or an exception reports; only one of the two is returned.
            string Msg = "";
            string DocErrornumber = "";

            // Docnumber itself is not checked, so an empty value reaches the procedure.
            if (string.IsNullOrEmpty(TransType))
            {
                Msg = Msg + "Parameter TransType Code must be supplied!" + System.Environment.NewLine;
            }
            // CP must not be null, because its Rows collection is read here before anything else
            // touches it. The message text starts with a space.
            if (CP.Rows.Count <= 0)
            {
                Msg = Msg + " data table must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                #region added

                // Pads CP with extra columns until it has 100. With 37 columns, 63 are added; with
                // 100 or more, addColumnCount is zero or negative and the loop adds none. The
                // columns go into the caller's own DataTable, so the caller sees them after this
                // call.
                int origColumnCount = CP.Columns.Count;
                int addColumnCount = 100 - origColumnCount;

                if (addColumnCount != 0)
                {
                    for (int n = 0; n < addColumnCount; n++)
                    {
                        // Columns.Add() with no arguments creates a column with a default name.
                        // Each existing row then gets an empty string, rather than DBNull, in that
                        // column.
                        DataColumn column = CP.Columns.Add();
                        foreach (DataRow row in CP.Rows)
                            row[column] = "";
                    }
                }
                #endregion added
                try
                {
                    // The using block disposes of the connection even when an exception jumps to
                    // the catch below.
                    using (SqlConnection conn = new SqlConnection(ConnectionString()))
                    {
                        conn.Open();

                        // Runs as a stored procedure with named parameters rather than
                        // concatenated EXECUTE text, so these values need no SqlQuote.
                        SqlCommand cmd = new SqlCommand("sp_ImportGrid_Excel", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@Docnumber", Docnumber));
                        cmd.Parameters.Add(new SqlParameter("@TransType", TransType));
                        // Passing a DataTable as the value makes ADO.NET send @tvpConversion as a
                        // table-valued parameter. Its columns are matched by position, so the
                        // padded column count has to fit the table type the procedure declares.
                        cmd.Parameters.Add(new SqlParameter("@tvpConversion", CP));

                        SqlDataReader record = cmd.ExecuteReader();
                        DataTable TableMsg = new DataTable();
                        // When there are no rows, TableMsg stays empty, the loop below adds
                        // nothing, and the method returns an empty string.
                        if (record.HasRows)
                        {
                            TableMsg.Load(record);
                        }
                        // The rows are already loaded into TableMsg, so the connection can be
                        // closed before they are read.
                        conn.Close();

                        foreach (DataRow iRow in TableMsg.Rows)
                        {
                            // Empty values in the first column are skipped. Each other value adds
                            // a line break followed by the document number and the text, for
                            // example "\nPO1: Item not found", so a non-empty result starts with a
                            // line break.
                            if (!string.IsNullOrEmpty((iRow[0].ToString())))
                            {
                                DocErrornumber = DocErrornumber + "\n" + Docnumber + ": " + iRow[0].ToString();
                            }
                        }
                        if (!(Convert.IsDBNull(DocErrornumber)) && DocErrornumber == "")
                        {
                            DocErrornumber = "";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, from opening the connection to reading the result, becomes a
                    // line of the same form, with a space after the line break, appended to
                    // whatever was gathered before it. The method does not rethrow, so an unset
                    // _connectionString also comes back as text.
                    DocErrornumber = DocErrornumber + "\n " + Docnumber + ": " + ex.Message;
                }

            }
            // This method's own check messages take precedence. When Msg is non-empty, the
            // database was never contacted and DocErrornumber is still empty.
            return string.IsNullOrEmpty(Msg) ? DocErrornumber : Msg;
        }

        /// <summary>
        /// Singular counterpart of StoreTransfers_Validate, running sp_validate_StoreTransfer;
        /// StoreTransfer_Submit depends on it.
        /// </summary>
        public static string StoreTransfer_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_StoreTransfer '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Requires TransType like the other submit methods and passes it to
        /// StoreTransfer_Validate. sp_submit_StoreTransfer itself receives only document, user and
        /// factor.
        /// </summary>
        public static string StoreTransfer_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";
            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = StoreTransfer_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // For D1, U1 and Factor -1, the text is EXECUTE sp_submit_StoreTransfer
                // 'D1','U1','-1'.
                _Sql = "EXECUTE sp_submit_StoreTransfer '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Submits through sp_submit_InTransit after InTransit_Validate, which is declared below.
        /// C# resolves the call regardless of declaration order.
        /// </summary>
        public static string InTransit_Submit(GearsParameter gp)
        {
            String Msg = "";
            String _Sql = "";
            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter Docno must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._UserId))
            {
                Msg = Msg + "Parameter UserID must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty!" + System.Environment.NewLine;
            }

            if (gp._Factor == 0)
            {
                Msg = Msg + "Parameter Factor must be 1 or -1 " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                Msg = InTransit_Validate(gp);
            }

            if (string.IsNullOrEmpty(Msg))
            {
                // Standard sp_submit_ order: document, user, factor, transaction type.
                _Sql = "EXECUTE sp_submit_InTransit '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._UserId) + "',"
                    + "'" + gp._Factor + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }

        /// <summary>
        /// Runs sp_validate_InTransit for the document and type; InTransit_Submit proceeds only
        /// when this returns empty.
        /// </summary>
        public static string InTransit_Validate(GearsParameter gp)
        {
            string Msg = "";
            string _Sql = "";

            if (string.IsNullOrEmpty(gp._DocNo))
            {
                Msg = Msg + "Parameter DocNumber must not be empty!" + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(gp._TransType))
            {
                Msg = Msg + "Parameter Transtype must not be empty! " + System.Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(Msg))
            {
                return Msg;
            }

            if (string.IsNullOrEmpty(Msg))
            {
                _Sql = "EXECUTE sp_validate_InTransit '" + SqlQuote(gp._DocNo) + "','" + SqlQuote(gp._TransType) + "'";
                DataTable _table = Gears.RetriveData2(_Sql, gp._Connection);
                if (_table.Rows.Count > 1)
                {
                    foreach (DataRow _row in _table.Rows)
                        Msg = Msg + _row["Msg"].ToString() + System.Environment.NewLine;
                }
            }
            return Msg;
        }
        #endregion Store Transfers
    }
}
