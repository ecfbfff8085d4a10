/*
 * Writes one Excel worksheet per belt through the MSOffice.MSExcel helper, using the counts and
 * rows stored earlier by SetParam. Each sheet gets a merged title, a two-row header, then two rows
 * per TableParam entry, one from YBPerLineParam and one from LiPerLineParam. Save returns false if
 * any step inside its try block throws, and true otherwise.
 */
using System.Collections.Generic;

namespace ViewControl
{
    public class  ExportToExcel
    {
        int m_BaoDaiCount = 0;
        int m_MeasurePointCount = 0;
        List<List<TableParam>> m_ListTableParam = null;
        /// <summary>
        /// Stores references only; call this before Save, and give lstParams at least baodaiCount
        /// inner lists.
        /// </summary>
        public void SetParam(int baodaiCount, int measureCount, List<List<TableParam>> lstParams)
        {
            m_BaoDaiCount = baodaiCount;
            m_MeasurePointCount = measureCount;
            m_ListTableParam = lstParams;
        }
        public bool Save(string m_filePath)
        {
            bool bSuccess = true;
            // Create runs outside the try, so an exception it raises leaves Save instead of
            // producing false.
            MSOffice.MSExcel.Create(false);
            try
            {
                for (int i = 0; i < m_BaoDaiCount; i++)
                {
                    MSOffice.MSExcel.AddSheet(string.Format("包带{0}", i + 1));
                    MSOffice.MSExcel.SetMergeCellValue(1, 1, 5 + m_MeasurePointCount, string.Format("包带{0}测量值(预紧力)表", i + 1));
                    MSOffice.MSExcel.SetMergeFontSize(1, 1, 5 + m_MeasurePointCount, 18, "华文楷体");

                    MSOffice.MSExcel.SetMergeRowValue(2, 3, 1, "加载级数");
                    MSOffice.MSExcel.SetMergeRowValue(2, 3, 2, "类别");
                    // Column of the last measuring point. Points fill columns 3 to 2+count, so
                    // with 4 points this is 6, the average header goes in 7 and the low and high
                    // pair in 8 and 9.
                    int iLiPosition = 2 + m_MeasurePointCount;
                    MSOffice.MSExcel.SetMergeCellValue(2, 3, 2 + m_MeasurePointCount, "测点");

                    for (int j = 0; j < m_MeasurePointCount; j++)
                    {
                        MSOffice.MSExcel.SetCellValue(3, 3 + j, (j + 1));
                    }
                    MSOffice.MSExcel.SetMergeRowValue(2, 3, iLiPosition + 1, "平均值");
                    MSOffice.MSExcel.SetMergeCellValue(2, iLiPosition + 2, iLiPosition + 3, "均匀度");
                    MSOffice.MSExcel.SetCellValue(3, iLiPosition + 2, "低");
                    MSOffice.MSExcel.SetCellValue(3, iLiPosition + 3, "高");

                    // Entry j takes sheet rows 4+2j and 5+2j: j=0 fills rows 4 and 5, j=1 rows 6
                    // and 7.
                    for (int j = 0; j < m_ListTableParam[i].Count; j ++ )
                    {
                        MSOffice.MSExcel.SetMergeRowValue(4 + j*2, 4 + j*2 +1, 1, m_ListTableParam[i][j].JiaZaiLevel);

                        // Writes count+2 cells from column 2, so each list needs at least
                        // measureCount+2 items. With 4 points it fills columns 2 to 7: the
                        // category column, the points and the average.
                        for (int k = 0; k < m_MeasurePointCount + 2; k++)
                        {
                            MSOffice.MSExcel.SetCellValue(4 + j * 2, 2 + k, m_ListTableParam[i][j].YBPerLineParam[k]);
                            MSOffice.MSExcel.SetCellValue(4 + j * 2+1, 2 + k, m_ListTableParam[i][j].LiPerLineParam[k]);
                        }

                        MSOffice.MSExcel.SetMergeRowValue(4 + j * 2, 4 + j*2+1, iLiPosition + 2, m_ListTableParam[i][j].JunYunDuL);
                        MSOffice.MSExcel.SetMergeRowValue(4 + j * 2, 4 + j * 2 + 1, iLiPosition + 3, m_ListTableParam[i][j].JunYunDuH);
                    }
                }
                // Deletes sheet 1 only after every belt sheet has been added.
                MSOffice.MSExcel.DelSheet(1);

                MSOffice.MSExcel.Save(m_filePath, true);

                MSOffice.MSExcel.Close();
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }
    }
}
