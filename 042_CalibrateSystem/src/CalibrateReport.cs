/*
 * Writes a four-sheet sensor calibration workbook. SaveReport asks for a target path, and Save
 * copies an embedded template there, opens it through MSExcel and fills it sheet by sheet. For
 * each sheet a chart is first rendered off-screen to a bitmap in a shared temp folder. The
 * matching SaveSheet method then writes the common sensor header, inserts that bitmap and writes a
 * data table. Sheets 1 and 2 carry frequency-response phase and amplitude, and sheets 3 and 4
 * carry linearity results; the fixed bitmap paths are the state that links rendering to insertion.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;
using MSOffice;
using ViewControl;
using Common;
using Display;
using FenbeVel;
using System.Diagnostics;
using System.IO;
using ExtFun = ObdeVio.ExtFun;

namespace CalibrateSystem
{
    public  class CalibrateReport
    {
        /// <summary>
        /// Fixed bitmap paths shared by every report; each is written by a Create method and read
        /// back by the matching SaveSheet method.
        /// </summary>
        private static readonly string Sheet1Pic1;
        private static readonly string Sheet1Pic2;
        private static readonly string Sheet2Pic1;
        private static readonly string Sheet2Pic2;
        private static readonly string Sheet3Pic1;
        private static readonly string Sheet4Pic1;

        /// <summary>
        /// Runs once before the class is first used and creates the CalibrateSystem subfolder of
        /// the user temp directory if it is missing.
        /// </summary>
        static CalibrateReport()
        {
            string temp = Path.GetTempPath();
            // The concatenation below needs the trailing separator; without it the folder name
            // would be glued onto the last path segment.
            if (!temp.EndsWith("\\")) temp += "\\";
            string tempPath = temp + @"CalibrateSystem\";
            if (!Directory.Exists(tempPath)) Directory.CreateDirectory(tempPath);
            Sheet1Pic1 = Path.Combine(tempPath, "Sheet1Pic1.bmp");
            Sheet1Pic2 = Path.Combine(tempPath, "Sheet1Pic2.bmp");
            Sheet2Pic1 = Path.Combine(tempPath, "Sheet2Pic1.bmp");
            Sheet2Pic2 = Path.Combine(tempPath, "Sheet2Pic2.bmp");
            Sheet3Pic1 = Path.Combine(tempPath, "Sheet3Pic1.bmp");
            Sheet4Pic1 = Path.Combine(tempPath, "Sheet4Pic1.bmp");
        }
        /// <summary>
        /// 保存为Execel
        /// </summary>
        public void SaveReport(Sensor sensor, SensorSelectMgr sensorSelectMgr, ResultData resultData, int direction)
        {
            string filePath = "";
            // The callback stores the chosen path; if none is chosen, filePath stays empty and the
            // method returns without writing anything.
            FenbeVel.WpfUtil.SaveFile(4059, ValteRio.DesktopDirectory, (string fp) => { filePath = fp; }, 4066, false);
            if (string.IsNullOrEmpty(filePath)) return;
            if (!this.Save(filePath, sensor, sensorSelectMgr, resultData, direction)) return;
            // The prompt is shown only when Save returned true.
            if (FenbeVel.WpfUtil.WinMsgBox( string.Format(MultiLanguage.GetText(4064), filePath), FenbeVel.DHMsgBoxIcon.Question))
            {
                // Opens the saved workbook with its associated application after the user answers
                // yes to prompt 4064.
                Process.Start(filePath);
            }
        }

        private void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
        }

        /// <summary>
        /// Returns true only if every step finishes; any exception yields false, and the finally
        /// block closes the workbook in both cases.
        /// </summary>
        private bool Save(string filePath, Sensor sensor, SensorSelectMgr sensorSelectMgr, ResultData resultData, int direction)
        {
            try
            {
                #region 创建
                // The old output and all six bitmaps are removed first, so the pictures inserted
                // below come from this run.
                DeleteFile(filePath);
                DeleteFile(Sheet1Pic1);
                DeleteFile(Sheet1Pic2);
                DeleteFile(Sheet2Pic1);
                DeleteFile(Sheet2Pic2);
                DeleteFile(Sheet3Pic1);
                DeleteFile(Sheet4Pic1);
                // The embedded template name depends on the chosen extension (see
                // GetSenseorCheckTemplateFileName).
                Utility.CreateFileFromResource(this.GetType(), GetSenseorCheckTemplateFileName(filePath), filePath);
                // MSExcel keeps the open workbook as shared state; sheet 1 is filled before any
                // SwitchSheet call.
                MSExcel.Open(filePath);
                // Each bitmap must exist before its SaveSheet call, because those calls insert the
                // files by path.
                CreateFrewRespondTwoBitmaps(sensor, resultData, direction, false);
                SaveSheet1(sensor, sensorSelectMgr, resultData);
                //switch sheet
                MSExcel.SwitchSheet(2);
                // true selects the Sheet2 bitmap paths; otherwise the charts are drawn from the
                // same data as on sheet 1.
                CreateFrewRespondTwoBitmaps(sensor, resultData, direction, true);
                SaveSheet2(sensor, sensorSelectMgr, resultData);
                //switch sheet
                MSExcel.SwitchSheet(3);
                // true draws output against input for sheet 3; the false call below draws
                // sensitivity against input for sheet 4.
                CreateLineBitmaps(resultData, true);
                SaveSheet3(sensor, sensorSelectMgr, resultData);
                //switch sheet
                MSExcel.SwitchSheet(4);
                CreateLineBitmaps(resultData, false);
                SaveSheet4(sensor, sensorSelectMgr, resultData); 
                MSExcel.Save(filePath, true);
                return true;
                #endregion
            }
            catch
            {
                return false;
            }
            finally
            {
                MSExcel.Close();
            }
        }
        /// <summary>
        /// Renders the phase difference and response charts for one axis. Direction 0, 1 or 2
        /// selects the X, Y or Z info, whose FreqInfo supplies the line items; any other value, or
        /// a null axis, leaves the line lists empty so only the calibration points are drawn. The
        /// flag only decides whether the images go to the Sheet2 or the Sheet1 paths.
        /// </summary>
        private  void CreateFrewRespondTwoBitmaps(Sensor sensor, ResultData resultData, int direction, bool IsSaveResonanceFreq)
        {       
            FreqRespondResult result = resultData.GetFreqRespondResult();
            Single fltStartFreq = result.GetStartFreq();
            Single fltEndFreq = result.GetEndFreq();

            List<XuLineItem> lstPhaseDifferXuLineItem = null;
            List<XuLineItem> lstRespondResultXuLineItem = null;
            DirectionInfo directionInfo = null;
            if (direction == 0) directionInfo = sensor.GetDirectionXInfo();
            else if (direction == 1) directionInfo = sensor.GetDirectionYInfo();
            else if (direction == 2) directionInfo = sensor.GetDirectionZInfo();
            if (directionInfo != null)
            {
                List<FreqInfo> lstFrqInfo = directionInfo.GetFreqInfo();
                lstPhaseDifferXuLineItem = ChartHelper.GetPhaseDifferXuLineItem(lstFrqInfo);
                lstRespondResultXuLineItem = ChartHelper.GetRespondResultXuLineItem(lstFrqInfo);
            }
            else
            {
                lstPhaseDifferXuLineItem = new List<XuLineItem>();
                lstRespondResultXuLineItem = new List<XuLineItem>();
            }

            List<FreqRespondResultItem> freqPointItems = result.GetCalibrateFreqResult();
            List<FreqPointItem> lstChartPointPhaseDiffer = ChartHelper.GetPhaseDifferPointItem(freqPointItems);
            List<FreqPointItem> lstChartPointRespondResult = ChartHelper.GetRespondResultPointItem(freqPointItems);

            // A single 680 by 160 chart is re-initialised for the second image instead of creating
            // another one.
            FreqPointChart fwChart = new FreqPointChart();
            fwChart.Width = 680;
            fwChart.Height = 160;
            fwChart.InitChat(null);
            ChartStyleParamSet chartStyleParamSet = new ChartStyleParamSet();
            chartStyleParamSet.SetStyle(CHART_STYLE.WHITE, true);
            fwChart.GetChat().SetStyleParam(chartStyleParamSet.GetStyle());
            // An exception here is caught, so Save carries on; the chart is still closed and
            // disposed below.
            try
            {
                if (IsSaveResonanceFreq)
                {
                    fwChart.Init(fltStartFreq, fltEndFreq, MultiLanguage.GetText(39432), "°", lstPhaseDifferXuLineItem, lstChartPointPhaseDiffer);
                    fwChart.ForcePaintBitmap();
                    fwChart.ControlBitmap.Save(Sheet2Pic1);                   

                    fwChart.Init(fltStartFreq, fltEndFreq, MultiLanguage.GetText(39431), "dB", lstRespondResultXuLineItem, lstChartPointRespondResult);
                    fwChart.ForcePaintBitmap();
                    fwChart.ControlBitmap.Save(Sheet2Pic2);                    
                }
                else
                {
                    fwChart.Init(fltStartFreq, fltEndFreq, MultiLanguage.GetText(39432), "°", lstPhaseDifferXuLineItem, lstChartPointPhaseDiffer);
                    fwChart.ForcePaintBitmap();
                    fwChart.ControlBitmap.Save(Sheet1Pic1);

                    fwChart.Init(fltStartFreq, fltEndFreq, MultiLanguage.GetText(39431), "dB", lstRespondResultXuLineItem, lstChartPointRespondResult);
                    fwChart.ForcePaintBitmap();
                    fwChart.ControlBitmap.Save(Sheet1Pic2);     
                }
            }
            catch(Exception)
            {

            }
            fwChart.CloseChat();
            fwChart.Dispose();    
        }

        /// <summary>
        /// Renders one linearity chart. isSaveLine1 true gives a 681 by 270 output-versus-input
        /// chart saved to Sheet3Pic1, and false gives a 682 by 180 sensitivity-versus-input chart
        /// saved to Sheet4Pic1. Unlike the frequency charts, exceptions here are not caught and so
        /// make Save return false.
        /// </summary>
        private void CreateLineBitmaps(ResultData resultData, bool isSaveLine1)
        {            
            XYPointChart linearChart = new XYPointChart();
            if (isSaveLine1)
            {
                linearChart.Width = 681;
                linearChart.Height = 270;
            }
            else
            {
                linearChart.Width = 682;
                linearChart.Height = 180;
            }           
            linearChart.InitChat(null);
            ChartStyleParamSet chartStyleParamSet = new ChartStyleParamSet();
            chartStyleParamSet.SetStyle(CHART_STYLE.WHITE, true);
            linearChart.GetChat().SetStyleParam(chartStyleParamSet.GetStyle());
            List<LineResultItem> lstLineResultItems = resultData.GetLineResult().GetItems();
            List<XYPointItem> lstXYPointItems = null;
            if (isSaveLine1)//output/input
            {
                lstXYPointItems = ChartHelper.GetInputOutput_XYPointItem(lstLineResultItems);
                linearChart.Init(lstXYPointItems);
                linearChart.ForcePaintBitmap();
                linearChart.ControlBitmap.Save(Sheet3Pic1);
               
            }
            else//sensitivity/input
            {
                lstXYPointItems = ChartHelper.GetInputSensitivity_XYPointItem(lstLineResultItems);
                linearChart.Init(lstXYPointItems);
                linearChart.ForcePaintBitmap();
                linearChart.ControlBitmap.Save(Sheet4Pic1);               
            }
            linearChart.CloseChat();
            linearChart.Dispose();
        }
        /// <summary>
        /// Writes the shared header, places both frequency charts and, from row 33, lists each
        /// calibration frequency with its phase difference and response.
        /// </summary>
        private void SaveSheet1(Sensor sensor, SensorSelectMgr sensorSelectMgr, ResultData resultData)
        {           
            SaveBaseInfo(sensor, sensorSelectMgr, resultData);
            MSExcel.InsertPicture(Sheet1Pic1, 12, 1, 20, 27);
            MSExcel.InsertPicture(Sheet1Pic2, 22, 1, 30, 27);
            List<float> left = new List<float>();
            List<float> middle = new List<float>();
            List<float> right = new List<float>();
            List<FreqRespondResultItem> lstFreqRespondResult = resultData.GetFreqRespondResult().GetCalibrateFreqResult();
            foreach (var item in lstFreqRespondResult)
            {
                left.Add(item.GetFreq());
                middle.Add(ExtFun.ToFloat(item.GetPhaseDiffer()));
                right.Add(ExtFun.ToFloat(item.GetRespondResult()));
            }
            SaveTable(33, left, middle, right);
        }
       
        /// <summary>
        /// Fills sheet 2 the same way as sheet 1 from the same frequency results, but with the
        /// Sheet2 images.
        /// </summary>
        private void SaveSheet2(Sensor sensor, SensorSelectMgr sensorSelectMgr, ResultData resultData)
        {           
            SaveBaseInfo(sensor, sensorSelectMgr, resultData);
            MSExcel.InsertPicture(Sheet2Pic1, 12, 1, 20, 27);
            MSExcel.InsertPicture(Sheet2Pic2, 22, 1, 30, 27);
            List<float> left = new List<float>();
            List<float> middle = new List<float>();
            List<float> right = new List<float>();
            List<FreqRespondResultItem> lstFreqRespondResult = resultData.GetFreqRespondResult().GetCalibrateFreqResult();
            foreach (var item in lstFreqRespondResult)
            {
                left.Add(item.GetFreq());
                middle.Add(ExtFun.ToFloat(item.GetPhaseDiffer()));
                right.Add(ExtFun.ToFloat(item.GetRespondResult()));
            }
            SaveTable(33, left, middle, right);
        }
     
        /// <summary>
        /// Writes the header, the output-versus-input chart and, from row 31, a table of input,
        /// output and linearity.
        /// </summary>
        private void SaveSheet3(Sensor sensor, SensorSelectMgr sensorSelectMgr, ResultData resultData)
        {            
            SaveBaseInfo(sensor, sensorSelectMgr, resultData);
            MSExcel.InsertPicture(Sheet3Pic1, 12, 1, 26, 29);      
            List<float> left = new List<float>();
            List<float> middle = new List<float>();
            List<float> right = new List<float>();
            List<LineResultItem> lstLineResult = resultData.GetLineResult().GetItems();
            foreach (var item in lstLineResult)
            {
                left.Add(ExtFun.ToFloat(item.GetInput()));
                middle.Add(ExtFun.ToFloat(item.GetOutPut()));
                right.Add(ExtFun.ToFloat(item.GetLinear()));
            }
            SaveTable(31, left, middle, right);            
        }
        
        private  void SaveSheet4(Sensor sensor, SensorSelectMgr sensorSelectMgr, ResultData resultData)
        {            
            SaveBaseInfo(sensor, sensorSelectMgr, resultData);
            MSExcel.InsertPicture(Sheet4Pic1, 14, 1, 23, 29);
            List<float> left = new List<float>();
            List<float> middle = new List<float>();
            List<float> right = new List<float>();
            List<LineResultItem> lstLineResult = resultData.GetLineResult().GetItems();

            foreach (var item in lstLineResult)
            {
                left.Add(ExtFun.ToFloat(item.GetInput()));
                // Sensitivity goes in as is, while the other two columns pass through
                // ExtFun.ToFloat.
                middle.Add(item.GetSensitivity());
                right.Add(ExtFun.ToFloat(item.GetLinear()));
            }
            SaveTable(31, left, middle, right);
        }
        /// <summary>
        /// Writes the header and footer cells that all four sheets share: sensor model, ID and
        /// factory, reference-frequency labels, sensitivity result, sensor properties, working
        /// temperature, environment readings and calibration dates. The empty strings overwrite
        /// those merged cells with blanks.
        /// </summary>
        private  void SaveBaseInfo(Sensor sensor, SensorSelectMgr sensorSelectMgr, ResultData resultData)
        {
            MSExcel.SetMergeCellValue(5, 5, 9, sensorSelectMgr.GetModel());
            MSExcel.SetMergeCellValue(6, 5, 9, sensorSelectMgr.GetSensorId());
            MSExcel.SetMergeCellValue(7, 5, 9, sensorSelectMgr.GetFactory()); 

            // Texts 40509 and 40510 are format strings that receive the sensor's reference
            // frequency.
            MSExcel.SetMergeCellValue(5, 10, 14, string.Format(MultiLanguage.GetText(40509), sensor.GetRefFreq()));
            MSExcel.SetMergeCellValue(6, 10, 14, string.Format(MultiLanguage.GetText(40510), sensor.GetRefFreq())); 
            MSExcel.SetMergeCellValue(5, 15, 17, resultData.GetSensitiveResult().GetSensitive());
            MSExcel.SetMergeCellValue(5, 18, 20, sensor.GetSensitiveUnit());
            MSExcel.SetMergeCellValue(6, 15, 17, resultData.GetSensitiveResult().GetPhase());
            MSExcel.SetMergeCellValue(6, 18, 20, MultiLanguage.GetText(40511));
            MSExcel.SetMergeCellValue(7, 15, 17, resultData.GetSensitiveResult().GetMage());
            MSExcel.SetMergeCellValue(7, 18, 20, resultData.GetSensitiveResult().GetUnit());

            MSExcel.SetMergeCellValue(5, 25, 27, "");
            MSExcel.SetMergeCellValue(5, 28, 29, "");
            MSExcel.SetMergeCellValue(6, 25, 27, sensor.GetDifferentiateRate());
            MSExcel.SetMergeCellValue(6, 28, 29, "");
            MSExcel.SetMergeCellValue(7, 25, 27, "");
            float low = sensor.GetWorkTemperatureLow();
            float up = sensor.GetWorkTemperatureUp();
            // The working range is written as is, so -20 and 60 give "-20 to 60"; the next row
            // converts both ends and gives "-4 to 140".
            MSExcel.SetMergeCellValue(8, 25, 27, low + " to " + up);
            MSExcel.SetMergeCellValue(9, 25, 27, GetHuaTemperature(low) + " to " + GetHuaTemperature(up));
            MSExcel.SetMergeCellValue(9, 5, 8, sensor.GetSensorType());
            MSExcel.SetMergeCellValue(10, 25, 27, sensor.GetDirection());

            MSExcel.SetMergeCellValue(48, 25, 26, resultData.GetReportData().GetTemperature2());
            MSExcel.SetMergeCellValue(49, 25, 26, resultData.GetReportData().GetTemperature1());
            MSExcel.SetMergeCellValue(50, 25, 26, resultData.GetReportData().GetHumidity());

            MSExcel.SetMergeCellValue(53, 24, 27, sensor.GetCalibrateTime().ToString());
            MSExcel.SetMergeCellValue(54, 24, 27, sensor.GetReCalibrateTime().ToString());
        }

        /// <summary>
        /// Writes one row per entry of lstLeft, starting at startRowIndex, into the merged column
        /// spans 2–4, 5–7 and 8–10; with row 33 and three entries, rows 33, 34 and 35 are filled. A
        /// null or empty lstLeft writes nothing, and lstMiddle and lstRight must have at least as
        /// many entries.
        /// </summary>
        private static void SaveTable(int startRowIndex, List<float> lstLeft, List<float> lstMiddle, List<float> lstRight)
        {
            if (lstLeft == null || lstLeft.Count == 0) return;
            int iCount = lstLeft.Count;
            for (int i = 0; i < iCount; i++)
            {
                MSExcel.SetMergeCellValue(startRowIndex + i, 2, 4, lstLeft[i]);
                MSExcel.SetMergeCellValue(startRowIndex + i, 5, 7, lstMiddle[i]);
                MSExcel.SetMergeCellValue(startRowIndex + i, 8, 10, lstRight[i]);
            }
        }

        private static float GetHuaTemperature(float val)
        {
            // Celsius-to-Fahrenheit formula: 25 gives 77, and -40 gives -40.
            return 32 + val * 1.8f;
        }
        /// <summary>
        /// Returns the resource name of the .xlsx template when filePath ends with localized text
        /// 1062 (compared case-insensitively), and the .xls one otherwise.
        /// </summary>
        private string GetSenseorCheckTemplateFileName(string filePath)
        {
            string strPath = "CalibrateSystem.Report.";
            if (filePath.EndsWith(MultiLanguage.GetText(1062), StringComparison.CurrentCultureIgnoreCase))
                return strPath + @"SensorCheck.xlsx";
            else
                return strPath + @"SensorCheck.xls";
        }
    }
}
