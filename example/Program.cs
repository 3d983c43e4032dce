using System;
using System.Data;
using GearsLibrary;
using GearsRetail;

namespace GearsRetailExample
{
    /// <summary>
    /// A caller of the library: imports a small sheet for one document, then validates and
    /// submits it, printing what each call returned. The connection string is the one argument.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            GRetail._connectionString = args[0];

            DataTable _sheet = new DataTable();
            _sheet.Columns.Add("ItemCode");
            _sheet.Columns.Add("Quantity");
            _sheet.Rows.Add("ITEM-001", "12");
            _sheet.Rows.Add("ITEM-002", "5");
            _sheet.Rows.Add("", "3");

            Gears.GearsParameter gp = new Gears.GearsParameter();
            gp._DocNo = "SR-0001";
            gp._TransType = "SR";
            gp._UserId = "jdelacruz";
            gp._Factor = 1;
            gp._Connection = args[0];

            Print("Import with an empty item code", new GRetail().ImportExcelOIS(gp._DocNo, gp._TransType, _sheet));
            Print("Validate", GRetail.StockRequisition_Validate(gp));

            _sheet.Rows[2][0] = "ITEM-003";
            Print("Import again", new GRetail().ImportExcelOIS(gp._DocNo, gp._TransType, _sheet));
            Print("Submit", GRetail.StockRequisition_Submit(gp));
            Print("Submit again", GRetail.StockRequisition_Submit(gp));
        }

        private static void Print(string call, string result)
        {
            Console.WriteLine(call + ": " + (result == "" ? "(nothing reported)" : result.Trim()));
        }
    }
}
