/*
 * Builds an Excel report through the static MSOffice.MSExcel helper and returns whether saving got
 * through. Each method calls Create first and writes the same localized header block in rows 1 to
 * 14. Data rows then start at row 15, with temperature, export id, frequency and gene in columns 1
 * to 4. Chart images are placed below the data, each one ChartImageRowCount rows tall. Any
 * exception is swallowed, so the caller sees only false. The finally block always calls Format and
 * Close, so the shared workbook is closed whether or not Save ran.
 */
using System.Collections.Generic;
using System.IO;

namespace ProjectModel
{
    class SaveHelper
    {
        /// <summary>
        /// Each picture covers rows excelRowIndex through excelRowIndex+19 and columns 1 to 10, so
        /// the next content must start at least 20 rows lower.
        /// </summary>
        private const int ChartImageRowCount = 20;
        private const int ChartImageColumnCount = 10;

        /// <summary>
        /// Writes one temperature's rows and one picture. The temperature goes only into column 1
        /// of the first data row.
        /// </summary>
        public static bool SaveSignleReport(string fileName,string freqGenePath, float temperautre, System.Collections.ObjectModel.ObservableCollection<WpfSpoilageGene> items)
        {
            bool bSuccess = false;
            try
            {
                MSOffice.MSExcel.Create(false);
                MSOffice.MSExcel.SetMergeCellValue(1, 1, 4, ObdeVio.MultiLanguage.GetText(33678));
                MSOffice.MSExcel.SetCellValue(2, 1, ObdeVio.MultiLanguage.GetText(33679));
                MSOffice.MSExcel.SetCellValue(3, 1, ObdeVio.MultiLanguage.GetText(33680));
                MSOffice.MSExcel.SetCellValue(4, 1, ObdeVio.MultiLanguage.GetText(33681));
                MSOffice.MSExcel.SetCellValue(5, 1, ObdeVio.MultiLanguage.GetText(33682));
                MSOffice.MSExcel.SetCellValue(6, 1, ObdeVio.MultiLanguage.GetText(33683));
                MSOffice.MSExcel.SetCellValue(7, 1, ObdeVio.MultiLanguage.GetText(33684));
                MSOffice.MSExcel.SetCellValue(8, 1, ObdeVio.MultiLanguage.GetText(33685));
                MSOffice.MSExcel.SetCellValue(9, 1, ObdeVio.MultiLanguage.GetText(33686));
                MSOffice.MSExcel.SetCellValue(10, 1, ObdeVio.MultiLanguage.GetText(33687));
                MSOffice.MSExcel.SetCellValue(11, 1, ObdeVio.MultiLanguage.GetText(33688));
                MSOffice.MSExcel.SetCellValue(12, 1, ObdeVio.MultiLanguage.GetText(33689));
                MSOffice.MSExcel.SetCellValue(13, 1, ObdeVio.MultiLanguage.GetText(33690));
                MSOffice.MSExcel.SetCellValue(14, 1, ObdeVio.MultiLanguage.GetText(33691));
                MSOffice.MSExcel.SetCellValue(14, 2, ObdeVio.MultiLanguage.GetText(33692));
                MSOffice.MSExcel.SetCellValue(14, 3, ObdeVio.MultiLanguage.GetText(33693));
                MSOffice.MSExcel.SetCellValue(14, 4, ObdeVio.MultiLanguage.GetText(33694));
                // Row 15 sits directly under row 14, whose four cells label the four data columns.
                int excelRowIndex = 15;
                MSOffice.MSExcel.SetCellValue(excelRowIndex, 1, temperautre.ToString());
                for (int i = 0; i < items.Count; i++)
                {
                    MSOffice.MSExcel.SetCellValue(excelRowIndex, 2, items[i].GetExportId());
                    MSOffice.MSExcel.SetCellValue(excelRowIndex, 3, items[i].Freq);
                    MSOffice.MSExcel.SetCellValue(excelRowIndex, 4, items[i].Gene);
                    ++excelRowIndex;
                }
                //插入图表
                ++excelRowIndex;

                MSOffice.MSExcel.InsertPicture(freqGenePath, excelRowIndex, 1, excelRowIndex + ChartImageRowCount - 1, ChartImageColumnCount);
                MSOffice.MSExcel.Save(fileName, true);
                bSuccess = true;
            }
            catch
            {
            }
            finally
            {
                MSOffice.MSExcel.Format();
                MSOffice.MSExcel.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Writes every temperature block, then two captioned groups of pictures. The existing file
        /// is deleted outside the try, so an exception from File.Delete reaches the caller instead
        /// of turning into false.
        /// </summary>
        public static bool SaveAllReport(string fileName, Dictionary<float, List<WpfSpoilageGene>> dicTemperatureResult, List<string> lstFreqGeneImagePath, List<string> lstTemperatureGenePath)
        {
            bool bSuccess = false;

            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            try
            {
                MSOffice.MSExcel.Create(false);
                MSOffice.MSExcel.SetMergeCellValue(1, 1, 4, ObdeVio.MultiLanguage.GetText(33678));
                MSOffice.MSExcel.SetCellValue(2, 1, ObdeVio.MultiLanguage.GetText(33679));
                MSOffice.MSExcel.SetCellValue(3, 1, ObdeVio.MultiLanguage.GetText(33680));
                MSOffice.MSExcel.SetCellValue(4, 1, ObdeVio.MultiLanguage.GetText(33681));
                MSOffice.MSExcel.SetCellValue(5, 1, ObdeVio.MultiLanguage.GetText(33682));
                MSOffice.MSExcel.SetCellValue(6, 1, ObdeVio.MultiLanguage.GetText(33683));
                MSOffice.MSExcel.SetCellValue(7, 1, ObdeVio.MultiLanguage.GetText(33684));
                MSOffice.MSExcel.SetCellValue(8, 1, ObdeVio.MultiLanguage.GetText(33685));
                MSOffice.MSExcel.SetCellValue(9, 1, ObdeVio.MultiLanguage.GetText(33686));
                MSOffice.MSExcel.SetCellValue(10, 1, ObdeVio.MultiLanguage.GetText(33687));
                MSOffice.MSExcel.SetCellValue(11, 1, ObdeVio.MultiLanguage.GetText(33688));
                MSOffice.MSExcel.SetCellValue(12, 1, ObdeVio.MultiLanguage.GetText(33689));
                MSOffice.MSExcel.SetCellValue(13, 1, ObdeVio.MultiLanguage.GetText(33690));
                MSOffice.MSExcel.SetCellValue(14, 1, ObdeVio.MultiLanguage.GetText(33691));
                MSOffice.MSExcel.SetCellValue(14, 2, ObdeVio.MultiLanguage.GetText(33692));
                MSOffice.MSExcel.SetCellValue(14, 3, ObdeVio.MultiLanguage.GetText(33693));
                MSOffice.MSExcel.SetCellValue(14, 4, ObdeVio.MultiLanguage.GetText(33694));
                int excelRowIndex = 15;
                // Blocks follow the dictionary's enumeration order. Each block puts its
                // temperature in column 1 of its first row, lists its items, and then skips one
                // blank row. An empty list leaves a row holding only the temperature.
                foreach (float keyTemperature in dicTemperatureResult.Keys)
                {
                    float temperautre = (float)keyTemperature;
                    List<WpfSpoilageGene> items = dicTemperatureResult[temperautre];
                    MSOffice.MSExcel.SetCellValue(excelRowIndex, 1, temperautre.ToString());
                    for (int i = 0; i < items.Count; i++)
                    {
                        WpfSpoilageGene item = items[i];
                        MSOffice.MSExcel.SetCellValue(excelRowIndex, 2, item.GetExportId());
                        MSOffice.MSExcel.SetCellValue(excelRowIndex, 3, item.Freq);
                        MSOffice.MSExcel.SetCellValue(excelRowIndex, 4, item.Gene);
                        ++excelRowIndex;
                    }
                    ++excelRowIndex;
                }

                //插入图表
                ++excelRowIndex;

                MSOffice.MSExcel.SetCellValue(excelRowIndex, 1, ObdeVio.MultiLanguage.GetText(33696));
                excelRowIndex += 2;
                for (int i = 0; i < lstFreqGeneImagePath.Count; i++)
                {
                    string path =  lstFreqGeneImagePath[i];

                    MSOffice.MSExcel.InsertPicture(path, excelRowIndex, 1, excelRowIndex + ChartImageRowCount - 1, ChartImageColumnCount);
                    // The index moves 20 rows past the picture plus one blank row, so the second
                    // picture starts at row 46.
                    excelRowIndex += ChartImageRowCount;
                    ++excelRowIndex;
                }

                // The second caption follows the last picture's blank row, and its pictures are
                // laid out with the same 21-row step.
                MSOffice.MSExcel.SetCellValue(excelRowIndex, 1, ObdeVio.MultiLanguage.GetText(33697));
                excelRowIndex += 2;
                for (int i = 0; i < lstTemperatureGenePath.Count; i++)
                {
                    string path = lstTemperatureGenePath[i];

                    MSOffice.MSExcel.InsertPicture(path, excelRowIndex, 1, excelRowIndex + ChartImageRowCount - 1, ChartImageColumnCount);
                    excelRowIndex += ChartImageRowCount;
                    ++excelRowIndex;
                }

                // Save must come before the finally block's Close, otherwise nothing is written.
                MSOffice.MSExcel.Save(fileName, true);
                bSuccess = true;
            }
            catch
            {
            }
            finally
            {
                MSOffice.MSExcel.Format();
                MSOffice.MSExcel.Close();
            }
            return bSuccess;
        }



    }
}
