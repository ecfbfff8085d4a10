/*
 * Moves calibration data between an Excel workbook, reached through the shared MSOffice.MSExcel
 * object, and XML configuration files. LoadExcelData opens a workbook and imports sheet 2 into the
 * CalibrationData file and sheet 3 into the SensorCalibration file, replacing both.
 * ExportCalibration loads the stored results from the CalibrationResult file and opens the export
 * template. It writes the results into sheet 1 (header and table) and into sheet 2, at rows
 * matched by gear and frequency, then saves under a new name and archives the result file. Open
 * must come before any SwitchSheet, GetCellValue or SetCellValue call, and each finally block
 * calls Dispose to release the workbook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;

namespace DORVAREN.Demarcate
{
    public class SensorCalibrationExport
    {
        public static bool LoadExcelData(string filename)
        {
            // A missing file returns false before Excel is touched.
            if (!File.Exists(filename))
            {
                return false;
            }

            bool success = true;

            try
            {
                // Returning here still runs the finally block, so the workbook is disposed on
                // every path out of the try.
                if (!MSOffice.MSExcel.Open(filename))
                {
                    return false;
                }

                // Calibration data is imported before sensitivity data; if the second import
                // throws, the XML already written by the first stays on disk and the method
                // returns false.
                ImportCalibrationData();
                ImportSensitiData();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Load Excel Exception:" + e.Message);
                success = false;
                return success;
            }
            finally
            {
                MSOffice.MSExcel.Dispose();
            }
 
            return success;
        }

        private static void ImportCalibrationData()
        {
            MSOffice.MSExcel.SwitchSheet(2);
            // The loop increments before reading, so the first data row is 3.
            int nowRow = 2;

            List<CalibrationDataTemplate> lstTemplates = new List<CalibrationDataTemplate>();

            int nullReadCnt = 0;
            float fVal = 0F;
            bool isLiner = false;

            string gear = "";
            float calFreq = 0F;

            while(true)
            {
                ++nowRow;

                string sGear = MSOffice.MSExcel.GetCellValue(nowRow, 1);
                string sFreq = MSOffice.MSExcel.GetCellValue(nowRow, 4);
                string sRatio = MSOffice.MSExcel.GetCellValue(nowRow, 5);

                // The scan ends after three consecutive rows with an empty ratio cell; shorter
                // gaps are passed over. Example: empty rows 10 and 11 followed by a filled row 12
                // reset the count, while empty rows 20, 21 and 22 stop the scan at 22.
                if (string.IsNullOrEmpty(sRatio))
                {
                    ++nullReadCnt;
                }
                else
                {
                    nullReadCnt = 0;
                }

                if (nullReadCnt == 3)
                {
                    break;
                }

                // Once the gear cell equals localized text 50344, isLiner stays true for every
                // later row; it is never reset.
                if (sGear == ObdeVio.MultiLanguage.GetText(50344))
                {
                    isLiner = true;
                }

               // An empty gear cell inherits the last non-empty gear, and an unparsable frequency
               // keeps the last parsed one. Example: row 3 holds gear "0", frequency 160 and ratio
               // 1.0, and row 4 holds only ratio 2.0, so row 4 yields gear "0", frequency 160 and
               // coefficient 2.0.
               gear = string.IsNullOrEmpty(sGear)?gear:sGear;
               if (float.TryParse(sFreq, out fVal))
               {
                   calFreq = fVal;
               }

               CalibrationDataTemplate template = new CalibrationDataTemplate();
               template.Gear= gear;
               template.Freq = calFreq;

               // Rows whose ratio does not parse as a float, including empty ones, add no
               // template.
               if (float.TryParse(sRatio, out fVal))
               {
                   template.Coief = fVal;
                   template.IsLiner = isLiner;

                   lstTemplates.Add(template);
               }
            }

            string filename = DemarcateCfgFile.CalibrationData;

            // The old file is removed first, so the output holds only the rows read here; an empty
            // sheet yields a root element with no Template children.
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            XmlElement xeRoot;
            XmlDocument doc = ObdeVio.Utility.NewXmlDoc("CalibrationDataTemplate", out xeRoot);

            for(int i=0; i<lstTemplates.Count; ++i)
            {
                XmlElement xeTemplate = doc.CreateElement("Template");
                lstTemplates[i].SaveLayOut(xeTemplate);
                xeRoot.AppendChild(xeTemplate);
            }

            doc.Save(filename);
        }

        private static void ImportSensitiData()
        {
            MSOffice.MSExcel.SwitchSheet(3);
            // Unlike the calibration sheet, this scan starts at row 3 without pre-incrementing and
            // stops at the first row with an empty column 1.
            int nowRow = 3;

            List<SensorExcelTemplate> lstTemplates = new List<SensorExcelTemplate>();

            while(true)
            {
                string sFreq = MSOffice.MSExcel.GetCellValue(nowRow, 1);

                if (string.IsNullOrEmpty(sFreq))
                {
                    break;
                }

                SensorExcelTemplate template = new SensorExcelTemplate();
                // Columns 1 to 3 hold frequency and horizontal and vertical sensitivity. Columns 4
                // to 15 hold four groups of Freq, Range and Upfreq. All values are kept as the raw
                // cell strings.
                template.Freq = MSOffice.MSExcel.GetCellValue(nowRow, 1);
                template.HorizontalSensi = MSOffice.MSExcel.GetCellValue(nowRow, 2);
                template.VerticalSensi = MSOffice.MSExcel.GetCellValue(nowRow, 3);
                template.Freq_0 = MSOffice.MSExcel.GetCellValue(nowRow, 4);
                template.Range_0 = MSOffice.MSExcel.GetCellValue(nowRow, 5);
                template.Upfreq_0 = MSOffice.MSExcel.GetCellValue(nowRow, 6);
                template.Freq_1 = MSOffice.MSExcel.GetCellValue(nowRow, 7);
                template.Range_1 = MSOffice.MSExcel.GetCellValue(nowRow, 8);
                template.Upfreq_1 = MSOffice.MSExcel.GetCellValue(nowRow, 9);
                template.Freq_2 = MSOffice.MSExcel.GetCellValue(nowRow, 10);
                template.Range_2 = MSOffice.MSExcel.GetCellValue(nowRow, 11);
                template.Upfreq_2 = MSOffice.MSExcel.GetCellValue(nowRow, 12);
                template.Freq_3 = MSOffice.MSExcel.GetCellValue(nowRow, 13);
                template.Range_3 = MSOffice.MSExcel.GetCellValue(nowRow, 14);
                template.Upfreq_3 = MSOffice.MSExcel.GetCellValue(nowRow, 15);

                lstTemplates.Add(template);
                ++nowRow;
            }

            string filename = DemarcateCfgFile.SensorCalibration;

            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            XmlElement xeRoot;
            XmlDocument doc = ObdeVio.Utility.NewXmlDoc("SensorExcelTemplate", out xeRoot);

            for (int i = 0; i < lstTemplates.Count; ++i)
            {
                XmlElement xeTemplate = doc.CreateElement("Template");
                lstTemplates[i].SaveLayOut(xeTemplate);
                xeRoot.AppendChild(xeTemplate);
            }

            doc.Save(filename);
        }

        /// <summary>
        /// Fills the export template with stored results and saves it under the new name. The
        /// finally block shows the completion message and archives the result file, also when
        /// opening fails, but not when filling or saving throws.
        /// </summary>
        public static void ExportCalibration(string newfileName)
        {
            // LoadCalbrationResult runs outside the try below, so an XML load error reaches the
            // caller. A missing file (null) or an empty result list shows a message and stops
            // before Excel is opened.
            List<CalibrationResult> lstResult = LoadCalbrationResult();

            if ((null == lstResult) || (0 == lstResult.Count))
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(50341));
                DemarcateEnv.Instance.SysMainController.HideTip();
                return;
            }

            // From here on, the tip is hidden in the finally block on every path.
            DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35362), false);
            string filename = DemarcateCfgFile.ExportTemplate;
            bool exportFailed = false;

            try
            {
                //Open
                if (!MSOffice.MSExcel.Open(filename))
                {
                    return;
                }

                // Sheet 1 and then sheet 2 are filled in the same open workbook, and the workbook
                // is saved under the new name only after both succeed.
                ExportCalibrationData1(lstResult);
                ExportCalibrationData2(lstResult);


                MSOffice.MSExcel.Save(newfileName,true);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("Save Excel Exception:" + ex.Message);
                exportFailed = true;
                return;
            }
            finally
            {
                // Release
                MSOffice.MSExcel.Dispose();

                DemarcateEnv.Instance.SysMainController.HideTip();
                if (!exportFailed)
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText(50352));

                    // The backup path is ImportsDir with slashes turned into backslashes and a
                    // trailing backslash ensured, plus "demarcate\" and a name built from
                    // DateTime.Now formatted "MMddhhm". In that format "hh" is the 12-hour clock
                    // and "m" is an unpadded minute. Example: ImportsDir "a/b" becomes
                    // "a\b\demarcate\<stamp>.xml".
                    string bak_dir = ObdeVio.Utility.ImportsDir;
                    bak_dir = bak_dir.Replace("/", "\\");
                    
                    if (!bak_dir.EndsWith("\\"))
                    {
                        bak_dir += "\\";
                    }

                    bak_dir = bak_dir + "demarcate\\" + System.DateTime.Now.ToString("MMddhhm") + ".xml";
                    // Copy does not overwrite, so an existing file with that name throws here,
                    // inside finally, and the result file is not deleted. The delete runs only
                    // after a successful copy.
                    File.Copy(DemarcateCfgFile.CalibrationResult, bak_dir, false);
                    File.Delete(DemarcateCfgFile.CalibrationResult);
                }
            }
        }

        private static void ExportCalibrationData1(List<CalibrationResult> lstResult)
        {
            MSOffice.MSExcel.SwitchSheet(1);
            // The header rows are written before the table, which is scanned from row 66 because
            // the loop increments first.
            WriteHeader(lstResult);

            int nowRow = 65;
            int nullReadCnt = 0;
            float fVal = 0F;
            bool isLiner = false;
            string gear = "";
            float calFreq = 0F;

            while (true)
            {
                ++nowRow;

                // nullReadCnt is never reset here, so the scan ends once more than 10 rows in
                // total have had an unparsable frequency, not 10 in a row.
                if (nullReadCnt > 10)
                {
                    return;
                }

                string sGear = MSOffice.MSExcel.GetCellValue(nowRow, 1);
                string sFrequency = MSOffice.MSExcel.GetCellValue(nowRow, 4);

                if (sGear == ObdeVio.MultiLanguage.GetText(50344))
                {
                    isLiner = true;
                }

                if (!isLiner)
                {
                    gear = string.IsNullOrEmpty(sGear) ? gear : sGear;
                    // Asterisks are stripped before parsing, so "*160" is read as 160.
                    sFrequency = sFrequency.Replace("*", "");

                    if (float.TryParse(sFrequency, out fVal))
                    {
                        calFreq = fVal;
                        // Outside the linear section, one non-linear result per row is written to
                        // columns 6 (RealCoief), 9 (Sensi) and 11 (Error).
                        CalibrationResult result = GetCalibrationResult(lstResult, gear, calFreq, isLiner);

                        if (null != result)
                        {
                            MSOffice.MSExcel.SetCellValue(nowRow, 6, result.RealCoief);
                            MSOffice.MSExcel.SetCellValue(nowRow, 9, result.Sensi);
                            MSOffice.MSExcel.SetCellValue(nowRow, 11, result.Error);
                        }
                    }
                    else
                    {
                        ++nullReadCnt;
                    }
                }
                else
                {
                    gear = string.IsNullOrEmpty(sGear) ? gear : sGear;
                    sFrequency = sFrequency.Replace("*", "");

                    if (float.TryParse(sFrequency, out fVal))
                    {
                        calFreq = fVal;

                        // In the linear section, every matching linear result is written to
                        // consecutive rows starting at the current one, and only the first
                        // coefficient is prefixed with "*".
                        List<CalibrationResult> lstResults = GetLstLinerCalibrationResult(lstResult, gear, calFreq);

                        if (null != lstResults)
                        {
                            if (lstResults.Count != 0)
                            {
                                int lstResultCnt = 0;

                                foreach (CalibrationResult result in lstResults)
                                {
                                    MSOffice.MSExcel.SetCellValue(nowRow, 6, lstResultCnt == 0 ? "*" + result.RealCoief.ToString() : result.RealCoief.ToString());
                                    MSOffice.MSExcel.SetCellValue(nowRow, 9, result.Sensi);
                                    MSOffice.MSExcel.SetCellValue(nowRow, 11, result.Error);
                                    lstResultCnt++;
                                    nowRow++;
                                }

                                // Steps back one row because the loop increments before reading.
                                // Example: three results written from row 80 fill rows 80 to 82,
                                // and the next read is row 83.
                                nowRow--;
                            }
                        }
                    }
                    else
                    {
                        ++nullReadCnt;
                    }
                }
            }
        }

        private static void ExportCalibrationData2(List<CalibrationResult> lstResult)
        {
            // Uses the same scan as ImportCalibrationData: start at row 3, stop after three
            // consecutive empty coefficient cells, inherit gear and frequency, and keep the linear
            // flag once set. Results go to columns 8, 11 and 13.
            MSOffice.MSExcel.SwitchSheet(2);
            int nowRow = 2;

            int nullReadCnt = 0;
            float fVal = 0F;
            bool isLiner = false;

            string gear = "";
            float calFreq = 0F;

            while (true)
            {
                ++nowRow;

                string sGear = MSOffice.MSExcel.GetCellValue(nowRow, 1);
                string sFrequency = MSOffice.MSExcel.GetCellValue(nowRow, 4);
                string sCoeif = MSOffice.MSExcel.GetCellValue(nowRow, 5);

                if (string.IsNullOrEmpty(sCoeif))
                {
                    ++nullReadCnt;
                }
                else
                {
                    nullReadCnt = 0;
                }

                if (nullReadCnt == 3)
                {
                    break;
                }

                if (sGear == ObdeVio.MultiLanguage.GetText(50344))
                {
                    isLiner = true;
                }

                gear = string.IsNullOrEmpty(sGear) ? gear : sGear;
                if (float.TryParse(sFrequency, out fVal))
                {
                    calFreq = fVal;
                }

                if (float.TryParse(sCoeif, out fVal))
                {
                    // The match also requires the coefficient parsed from the cell to equal the
                    // stored Coief exactly as a float.
                    CalibrationResult result = GetCalibrationResult(lstResult,gear,calFreq, fVal, isLiner);

                    if (null != result)
                    {
                        MSOffice.MSExcel.SetCellValue(nowRow, 8, result.RealCoief);
                        MSOffice.MSExcel.SetCellValue(nowRow, 11, result.Sensi);
                        MSOffice.MSExcel.SetCellValue(nowRow, 13, result.Error);
                    }
                }
            }
        }

        private static void WriteHeader(List<CalibrationResult> lstResult)
        {
            int inst_type = 0;
            int inst_id = 0;
            // The reference frequency comes from the "SensorCalibration" template of the default
            // instrument type. If Parameter is not a SensorCalibrationExtendTemplate, the "as"
            // cast yields null and the next line throws. ExportCalibration's catch then handles
            // the exception.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out inst_type, out inst_id);

            DecmarcateTemplateHelper<DORVAREN.Demarcate.SensorCalibration.SensorRangeValue, float> helper = new DecmarcateTemplateHelper<DORVAREN.Demarcate.SensorCalibration.SensorRangeValue, float>();
            helper.ScopeConverter = DORVAREN.Demarcate.SensorCalibration.SensorRangeValueConverter.ToSensorValueRange;
            helper.StandardConverter = Convert.ToSingle;

            bool linear = false;
            string templateName = string.Empty;
            DORVAREN.Demarcate.ExtendTemplateParameter Parameter = null;
            helper.ReadTemplate(inst_type, "SensorCalibration", ref templateName, ref linear, out Parameter);
            int defaultFreq = (Parameter as DORVAREN.Demarcate.SensorCalibration.SensorCalibrationExtendTemplate).ReferenceFreq;

            // Gears "0" to "3" at the reference frequency, non-linear only, fill rows 59 to 62.
            // Sensi goes to column 3 and RealCoief to column 9 with four decimals, and Freq to
            // column 7. A gear with no result leaves its row as it was.
            CalibrationResult result = GetCalibrationResult(lstResult, "0", defaultFreq, false);
            if (null != result)
            {
                MSOffice.MSExcel.SetCellValue(59, 3, string.Format("{0:F4}", result.Sensi));
                MSOffice.MSExcel.SetCellValue(59, 7, result.Freq);
                MSOffice.MSExcel.SetCellValue(59, 9, string.Format("{0:F4}", result.RealCoief));
            }

            result = GetCalibrationResult(lstResult, "1", defaultFreq, false);
            if (null != result)
            {
                MSOffice.MSExcel.SetCellValue(60, 3, string.Format("{0:F4}",result.Sensi));
                MSOffice.MSExcel.SetCellValue(60, 7, result.Freq);
                MSOffice.MSExcel.SetCellValue(60, 9, string.Format("{0:F4}", result.RealCoief));
            }

            result = GetCalibrationResult(lstResult, "2", defaultFreq, false);
            if (null != result)
            {
                MSOffice.MSExcel.SetCellValue(61, 3, string.Format("{0:F4}", result.Sensi));
                MSOffice.MSExcel.SetCellValue(61, 7, result.Freq);
                MSOffice.MSExcel.SetCellValue(61, 9, string.Format("{0:F4}", result.RealCoief));
            }

            result = GetCalibrationResult(lstResult, "3", defaultFreq, false);
            if (null != result)
            {
                MSOffice.MSExcel.SetCellValue(62, 3, string.Format("{0:F4}", result.Sensi));
                MSOffice.MSExcel.SetCellValue(62, 7, result.Freq);
                MSOffice.MSExcel.SetCellValue(62, 9, string.Format("{0:F4}", result.RealCoief));
            }
        }

        private static List<CalibrationResult> LoadCalbrationResult()
        {
            string filename = DemarcateCfgFile.CalibrationResult;

            if (!File.Exists(filename))
            {
                return null;
            }

            XmlDocument doc = new XmlDocument();

            doc.Load(filename);

            List<CalibrationResult> lst = new List<CalibrationResult>();
            // Results are grouped by gear 0 to 3 in that order, and groups for other gears are not
            // loaded. This order decides which result the first-match lookups below return.
            lst.AddRange(GetResultByGear(doc, 0));
            lst.AddRange(GetResultByGear(doc, 1));
            lst.AddRange(GetResultByGear(doc, 2));
            lst.AddRange(GetResultByGear(doc, 3));

            return lst;
        }

        private static List<CalibrationResult> GetResultByGear(XmlDocument document, int gear)
        {
            List<CalibrationResult> lst = new List<CalibrationResult>();
            // SelectSingleNode takes only the first Results/Result element whose Gear attribute
            // equals the number, so any later group for the same gear is ignored.
            string xpath = "descendant::Results/Result[@Gear=" + gear + "]";

            XmlNode xnodeGroup = document.SelectSingleNode(xpath);

            if (null == xnodeGroup)
            {
                return lst;
            }

            XmlNodeList xnodes = xnodeGroup.SelectNodes("CalibrationResult");

            foreach (XmlNode node in xnodes)
            {
                CalibrationResult result = new CalibrationResult();
                result.LoadLayOut(node);
                lst.Add(result);
            }

            return lst;
        }

        /// <summary>
        /// Unlike the lookups below, this filter compares the numeric gear exactly and returns
        /// every match.
        /// </summary>
        private static List<CalibrationResult> GetResultByGearAndType(List<CalibrationResult> allResult,int gear,bool IsLiner)
        {
            List<DORVAREN.Demarcate.CalibrationResult> lst = new List<DORVAREN.Demarcate.CalibrationResult>();

            foreach (DORVAREN.Demarcate.CalibrationResult result in allResult)
            {
                if (result.Gear == gear && result.IsLiner == IsLiner)
                {
                    lst.Add(result);
                }
            }

            return lst;
        }

        private static CalibrationResult GetCalibrationResult(List<CalibrationResult> allResult, string gear, float freq, float coief, bool IsLiner)
        {
            foreach (CalibrationResult result in allResult)
            {
                // The gear test is a substring test on the cell text: a cell "Gear 2" matches
                // result gear 2, and "12" would match gears 1 and 2, with the first in list order
                // returned. Frequency and coefficient are compared for exact float equality.
                if (gear.Contains(result.Gear.ToString()) && (result.Freq == freq) && (result.Coief == coief) && (result.IsLiner == IsLiner))
                {
                    return result;
                }
            }
            return null;
        }

        private static CalibrationResult GetCalibrationResult(List<CalibrationResult> allResult, string gear, float freq, bool IsLiner)
        {
            foreach (CalibrationResult result in allResult)
            {
                // Same as the overload above, without the coefficient test.
                if (gear.Contains(result.Gear.ToString()) && (result.Freq == freq) && (result.IsLiner == IsLiner))
                {
                    return result;
                }
            }
            
            return null;
        }

        private static List<CalibrationResult> GetLstLinerCalibrationResult(List<CalibrationResult> allResult, string gear, float freq)
        {
            List<CalibrationResult> lstResult = new List<CalibrationResult>();

            foreach (CalibrationResult result in allResult)
            {
                // Collects every linear match in list order instead of stopping at the first; an
                // empty list means no match.
                if (gear.Contains(result.Gear.ToString()) && (result.Freq == freq) && result.IsLiner)
                {
                    lstResult.Add(result);
                }
            }

            return lstResult;
        }
    }
}
