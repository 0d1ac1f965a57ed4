/*
 * Holds one table named Printer with three string columns, whose table and column names are the
 * element names ReadXml and WriteXml use. The nested table creates PrinterRow objects, so its rows
 * can be cast to PrinterRow and read through typed properties.
 */
using System;
using System.Data;

namespace PrinterUtility
{
    /// <summary>
    /// Typed dataset of PrinterList.xml: one Printer row for each printer and the network it
    /// belongs to. ReadXml and WriteXml are the dataset's own.
    /// </summary>
    public class PrinterDataSet : DataSet
    {
        private PrinterDataTable tablePrinter;

        public PrinterDataSet()
        {
            this.DataSetName = "PrinterDataSet";
            // The table is added in the constructor, so every new instance starts with an empty
            // Printer table ready for ReadXml.
            this.tablePrinter = new PrinterDataTable();
            this.Tables.Add(this.tablePrinter);
        }

        public PrinterDataTable Printer
        {
            get { return this.tablePrinter; }
        }

        public class PrinterDataTable : DataTable
        {
            public PrinterDataTable() : base("Printer")
            {
                this.Columns.Add("PrinterName", typeof(string));
                this.Columns.Add("NetworkID", typeof(string));
                this.Columns.Add("SubnetMask", typeof(string));
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            protected override Type GetRowType()
            {
                return typeof(PrinterRow);
            }

            /// <summary>
            /// Together with GetRowType, makes every row the table builds a PrinterRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PrinterRow(builder);
            }
        }

        public class PrinterRow : DataRow
        {
            internal PrinterRow(DataRowBuilder builder) : base(builder) { }

            public string PrinterName
            {
                // A DBNull value makes this cast throw InvalidCastException; check
                // IsPrinterNameNull first for rows with empty cells.
                get { return (string)this["PrinterName"]; }
            }

            public string NetworkID
            {
                get { return (string)this["NetworkID"]; }
            }

            public string SubnetMask
            {
                get { return (string)this["SubnetMask"]; }
            }

            public bool IsPrinterNameNull()
            {
                return this.IsNull("PrinterName");
            }

            public bool IsNetworkIDNull()
            {
                return this.IsNull("NetworkID");
            }

            public bool IsSubnetMaskNull()
            {
                return this.IsNull("SubnetMask");
            }
        }
    }
}
