/*
 * Reads Excel workbooks through OLE DB. CreateOled must run first: it stores the connection string
 * that GetSheetNameByCoon and GetDataFromExcelByConn each use to open a fresh connection. The
 * static GetRangeValue then copies a returned DataTable into a string grid, and Instance creates
 * one shared object on first access.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;

namespace MSOffice.Source
{
    /// <summary>
    /// oledb 一次性读取excel
    /// </summary>
    public class OledbExcel
    {
        private static OledbExcel oledb = null;

        public static OledbExcel Instance
        {
            get
            {
                if (oledb == null)
                {
                    oledb = new OledbExcel();
                }
                return oledb;
            }
        }

        private string strCon;

        public void CreateOled(string filePath)
        {
            string ext = Path.GetExtension(filePath);
            // A path without an extension leaves the previously stored string in place.
            if (string.IsNullOrEmpty(ext)) return;
            // ".xls" selects Jet 4.0 with Excel 8.0; any other extension, ".XLS" included since
            // the comparison is case-sensitive, selects ACE 12.0 with Excel 12.0. HDR=Yes makes
            // the first sheet row the column names.
            string info = string.Format("Provider={0};Extended Properties=\"Excel {1}.0;HDR={2};IMEX=1;\";data source={3};",
            ext == ".xls" ? "Microsoft.Jet.OLEDB.4.0" : "Microsoft.ACE.OLEDB.12.0", ext == ".xls" ? 8 : 12, "Yes", filePath);
            strCon = info;
        }
        /// <summary>
        /// 获取sheetName
        /// </summary>
        public List<string> GetSheetNameByCoon()
        {
            List<string> lstInfo = new List<string>();
            using (OleDbConnection Conn = new OleDbConnection(strCon))
            {
                Conn.Open();
                using (OleDbCommand Cmd = Conn.CreateCommand())
                {
                    DataTable schemaTable = Conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                    foreach (DataRow tSheet in schemaTable.Rows)
                    {
                        lstInfo.Add(tSheet["TABLE_NAME"].ToString());
                    }
                    return lstInfo;
                }
            }
        }

        /// <summary>
        /// 读取Sheet数据
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public DataTable GetDataFromExcelByConn(string sheetName, bool hasTitle = false)
        {
            // The query strips ']' so the name cannot close the bracketed identifier early; a null
            // name becomes an empty bracket pair.
            using (DataSet ds = new DataSet())
            {
                //SELECT * FROM [Sheet1$]
                string strCom = @"SELECT * FROM [" + (sheetName ?? "").Replace("]", "") + "]";
                using (OleDbConnection Conn = new OleDbConnection(strCon))
                {
                    using (OleDbDataAdapter AdapterExcel = new OleDbDataAdapter(strCom, Conn))
                    {
                        Conn.Open();
                        AdapterExcel.Fill(ds);
                    }
                }
                // Only the first filled table is returned, or null if there is none.
                if (ds == null || ds.Tables.Count <= 0) return null;
                return ds.Tables[0];

            }

        }

        public static string[,] GetRangeValue(DataTable table, int row, int column, int rowCount, int columnCount)
        {
            string[,] strValue = new string[rowCount, columnCount];

            // Copies from row 0 and column 0 of the table, where HDR=Yes has already excluded the
            // header row; DBNull cells become empty strings through ToString.
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    object na = table.Rows[i].ItemArray[j];
                    if (na == null)
                    {
                        strValue[i, j] = "";
                    }
                    else
                    {
                        strValue[i, j] = na.ToString();
                    }
                }
            }
            return strValue;
        }
    }
}
