using System.Collections.Generic;

namespace OfficeReport.Excel.Writers
{
    /// <summary>
    /// Excel的行集合
    /// </summary>
    public class ExcelRowsSet : List<ExcelRow>
    {

    }
}
