/*
 * Builds an empty measurement grid as a DataTable. It has a first label column followed by
 * columnCount point columns, and two rows whose first cell names what the row holds: the measured
 * area in square metres, and then either the scan noise signal or the background noise.
 */
using ObdeVio;
using System.Data;

namespace Algorithm
{
    /// <summary>
    /// 自定义面的面积、面源功率和测试点数据集
    /// </summary>
    public class CustomSurfaceUtil
    {
        public static DataTable CreateDataTable(int columnCount, bool isScan)
        {
            DataTable data = new DataTable();
            System.Data.DataColumn column = new System.Data.DataColumn();
            column.ColumnName = MultiLanguage.GetText((int)RUNSTRINGINDEX.T_COL_TEST);

            data.Columns.Add(column);
            // Point columns are numbered from 1, so columnCount 3 gives the label column plus
            // columns for points 1, 2 and 3, four columns in all.
            for (int i = 0; i < columnCount; ++i)
            {
                column = new System.Data.DataColumn();
                column.ColumnName = (i + 1) + MultiLanguage.GetText((int)RUNSTRINGINDEX.T_COUNT); //"个";
                data.Columns.Add(column);
            }

            DataRow row = data.NewRow();
            row[0] = string.Format("{0}(㎡)", MultiLanguage.GetText((int)RUNSTRINGINDEX.MEASURE_AREA));
            data.Rows.Add(row);

            DataRow row1 = data.NewRow();

            if (isScan)
            {
                row1[0] = MultiLanguage.GetText((int)RUNSTRINGINDEX.RESULT_NOSIE_SIGNAL);
            }
            else
            {
                row1[0] = MultiLanguage.GetText((int)RUNSTRINGINDEX.T_BACKGROUND_NOISE);
            }

            data.Rows.Add(row1);

            return data;
        }
    }
}
