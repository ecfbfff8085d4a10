/*
 * Writes experiment results to Word or Excel report files through the static MSWord and MSExcel
 * wrappers, returning true only when the save completed. SaveWordFile builds one page per data
 * section: a caption, a two-row header table of experiment details and a table of the section's
 * strings. SaveExcelFile copies an embedded template to the target path, fills fixed header cells,
 * then writes one bordered sheet row per non-empty data row. Each method releases its Office
 * wrapper in a finally block, so it is released whether the save succeeds or fails.
 */
using System;
using System.Collections.Generic;
using MSOffice;
using System.IO;
using ObdeVio;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// excel和word操作类
    /// </summary>
    class FileHelper
    {
        # region 保存为报告
        /// <summary>
        /// 保存为Word报告文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="lstlstlstData"></param>
        /// <param name="experimentName"></param>
        /// <param name="experimentNumber"></param>
        /// <param name="experimentTime"></param>
        /// <param name="operatePerson"></param>
        /// <param name="checkPerson"></param>
        /// <returns></returns>
        public bool SaveWordFile(string filePath, List<List<List<string>>> lstlstlstData,
            string experimentName, string experimentNumber, string experimentTime, string operatePerson, string checkPerson, string userDeputy)
        {
            // Stays false unless every step up to and including Save runs without throwing.
            bool bReturn = false;
            try
            {
                MSWord.Create();
                MSWord.PaperSize = 7;//A4纸
                MSWord.PaperOrientation = 1;//页面方向 横
                // Each outer element is one report section; an empty outer list still creates and
                // saves a document with no content.
                for (int i = 0; i < lstlstlstData.Count; i++)
                {
                    List<List<string>> lstData = lstlstlstData[i];
                    //输出标题
                    MSWord.SetCaption(experimentName, 14);

                    MSWord.MoveDown();//换行
                    //输出编号和时间
                    string[,] vCItemsText = new string[2, 3];
                    // The header table is 2 by 3, and its cell [0,1] is left empty, so the first
                    // row shows number and time at the two ends.
                    vCItemsText[0, 0] = MultiLanguage.GetText((int)ViewTextID.ExperimentNumber) + ":" + experimentNumber;
                    vCItemsText[0, 1] = "";
                    vCItemsText[0, 2] = MultiLanguage.GetText((int)ViewTextID.ExperimentTime) + ":" + experimentTime;

                    vCItemsText[1, 0] = MultiLanguage.GetText((int)ViewTextID.OperatePerson) + ":" + operatePerson;
                    vCItemsText[1, 1] = MultiLanguage.GetText((int)ViewTextID.CheckPerson) + ":" + checkPerson;
                    vCItemsText[1, 2] = MultiLanguage.GetText((int)ViewTextID.userDeputy) + ":" + userDeputy;
                    MSWord.CreateAndFillTable(2, 3, vCItemsText, false, true, 10.5f);

                    MSWord.MoveDown();//换行
                    if (lstData.Count > 0 && lstData[0].Count > 0)
                    {
                        //将标题放在前两行，好进行拆分重排
                        int nColumnCount = lstData.Count;
                        // Only the first inner list sets the column count, so every inner list
                        // must hold at least that many strings; a shorter one makes the indexing
                        // throw, and the method returns false. For example, lists of 3, 3 and 2
                        // entries fail on the third list.
                        int nRowCount = lstData[0].Count;
                        string[,] vCItemsText2 = new string[nColumnCount, nRowCount];

                        for (int k = 0; k < nColumnCount; k++)
                        {
                            List<string> lstRow = lstData[k];
                            for (int j = 0; j < nRowCount; j++)
                            {
                                vCItemsText2[k, j] = lstData[k][j];
                            }
                        }

                        // The outer list count becomes the first table dimension, so each inner
                        // list fills one table row.
                        MSWord.CreateAndFillTable(nColumnCount, nRowCount, vCItemsText2, true, true, 9f);
                    }
                    //输出数据

                    if (i != lstlstlstData.Count - 1)
                    {
                        MSWord.StartNewPage();
                    }
                }

                MSWord.Save(filePath);
                bReturn = true;
            }
            catch (Exception ex)
            {
                // Any failure, including a bad index or a save error, returns false after the
                // finally block has disposed the document.
                return false;
            }
            finally
            {
                MSWord.Dispose();
            }
            return bReturn;
        }

        /// <summary>
        /// 保存为Excel表格
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="lstlstData"></param>
        /// <param name="experimentName"></param>
        /// <param name="experimentNumber"></param>
        /// <param name="experimentTime"></param>
        /// <param name="operatePerson"></param>
        /// <param name="checkPerson"></param>
        /// <returns></returns>
        public bool SaveExcelFile(string filePath, List<List<string>> lstlstData,
            string experimentName, string experimentNumber, string experimentTime, string operatePerson, string checkPerson, string userDeputy)
        {
            bool bReturn = false;
            try
            {
                // The template chosen from the file extension is written to filePath first, so the
                // workbook opened next is a copy of the template and not a new blank file.
                Utility.CreateFileFromResource(this.GetType(), GetTemplateFileName(filePath), filePath);

                MSExcel.Open(filePath);
                //写入标题
                MSExcel.SetMergeCellValue(1, 3, 27, experimentName);

                //写入编号和时间
                MSExcel.SetCellValue(2, 8, experimentNumber);
                MSExcel.SetCellValue(2, 25, experimentTime);

                MSExcel.SetCellValue(3, 8, operatePerson);
                MSExcel.SetCellValue(3, 17, checkPerson);
                MSExcel.SetCellValue(3, 25, userDeputy);

                // Data starts at sheet row 5, under the title and the two header rows filled
                // above.
                int nFirstRowIndex = 5;
                for (int i = 0; i < lstlstData.Count; i++)
                {
                    List<string> lstData = lstlstData[i];
                    // Null or empty rows are skipped without moving nFirstRowIndex. For example,
                    // rows [a,b], [], [c] go to sheet row 5 (a, b) and row 6 (c).
                    if (lstData != null && lstData.Count > 0)
                    {
                        for (int j = 0; j < lstData.Count; j++)
                        {
                            MSExcel.SetCellValue(nFirstRowIndex, j + 1, lstData[j]);
                            MSExcel.SetBorder(nFirstRowIndex, j + 1);
                        }
                        nFirstRowIndex++;
                    }
                }
                MSExcel.Save(filePath, true);
                bReturn = true;
            }
            catch
            { }
            finally
            {
                // Close runs even after a swallowed exception, so a failed save still releases the
                // workbook.
                MSExcel.Close();
            }

            return bReturn;
        }

        /// <summary>
        /// 获得报告的模板文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        static string GetTemplateFileName(string filePath)
        {
            string sResource = "ViewControl.Source.Report.";
            // The comparison uses the localized filter text as a suffix and ignores case under the
            // current culture. A match selects the .xlsx template; every other path falls back to
            // .xls.
            if (filePath.EndsWith(ObdeVio.MultiLanguage.GetText((int)ViewTextID.PZS_Save_ExcelFilter), StringComparison.CurrentCultureIgnoreCase))
            {
                return sResource + "Template.xlsx";
            }
            else
            {
                return sResource + "Template.xls";
            }
        }
        # endregion
    }
}
