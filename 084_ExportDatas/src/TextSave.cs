/*
 * Writes the selected signals to delimited text files. Save copies the export settings into
 * inherited fields, works out how many points each signal has, and may start a progress bar. It
 * then hands that count to the virtual SaveData, which returns -1 at this level. Derived savers
 * use BuildTextHeader or BuildCANHeader to write the header and reserve blank 50‑character slots
 * for statistics, keeping each slot's byte offset in a StatPosition. They then write rows through
 * WriteData2File, which picks a horizontal or vertical layout, and track the running extremes with
 * SetMaxMin. WriteBackStatValue must come after all rows: it seeks back and writes the values into
 * the reserved slots. m_LastTime and m_IsFirst persist across row blocks, and Save resets
 * m_IsFirst for each new export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ExportDatas
{
    //文本格式不支持所有的导出功能
    class TextSave : Save
    {
        /// <summary>
        /// X value of the row written most recently. The blank-line option compares each new row's
        /// x against it to find gaps. It keeps its value across WriteData2File calls, so a gap
        /// between two blocks is also caught.
        /// </summary>
        protected double m_LastTime = 0; //前一个事件的时间
        /// <summary>
        /// Set by Save to the export object whose settings were copied into the inherited fields.
        /// </summary>
        protected Source.DataExport.DataExport m_DataExport = null;

        /// <summary>
        /// True until the absolute-time vertical branch seeds m_LastTime from the first x value.
        /// Save sets it back to true, so a new export does not measure its first gap against the
        /// previous export's last time.
        /// </summary>
        protected bool m_IsFirst = true;//当前是否是第一个文件正在保存数据；
        //// <summary>
        /// 寻找波峰波谷的算法类
        /// </summary>
        protected Algorithm.FindPeakVally m_fpv = new Algorithm.FindPeakVally();

        public TextSave()
        {
        }

        /// <summary>
        /// 保存数据为文本格式的
        /// </summary>
        /// <param name="dataExport"></param>
        /// <param name="fns">指定的文件名字符串集合；</param>
        /// <returns></returns>
        public int Save(Source.DataExport.DataExport dataExport, ObdeVio.StrList fns = null)
        {
            // Copies the formatting settings into inherited fields. m_Fmt is the per-cell format
            // that nearly every Write uses. m_Fmt2 is used only for the average column in
            // relative-time vertical rows and for peak/valley values.
            m_DataExport = dataExport;
            m_Fmt = dataExport.m_Fmt;
            m_Fmt2 = dataExport.m_Fmt2;
            m_Separator = dataExport.m_Separator;
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;

            // Must run before the count check below, because this call is what fills m_Signals and
            // m_SignalCount.
            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam, dataExport.m_BaseControl, dataExport.m_Signals);
            m_PickData = new Source.PickData.PickData(dataExport.m_ExportParam);
            // With no signals, returns 2 before any file is opened.
            if (m_Signals.Count <= 0)
                return 2;

            // maxSize is the number of points per signal. A block-serial signal takes it from the
            // screen size. Otherwise it is ceil(freq × duration) + 1, because both ends of the
            // range are included: 1000 Hz over 0–2.5 s gives ceil(2500) + 1 = 2501.
            long maxSize = 0;
            if (m_Signals[0].IsBlcokSerial())
                maxSize = m_Signals[0].GetMaxScreenSize();
            else
                maxSize = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            // The progress bar starts only when the total point count across signals exceeds
            // 500000. For example, 4 signals × 2501 = 10004 starts no bar, while 200 × 2501 =
            // 500200 starts one.
            if ((m_SignalCount * maxSize) > 500000)
                ProgressBarUtil.StartProcessBar();//启动进度条

            m_IsFirst = true;//加载一个新的文档，所以初始话该参数；
            // The per-signal point count becomes SaveData's dataCount, which the layout code uses
            // as the stride between signals in the flat data array.
            return SaveData(maxSize, fns);
        }


        #region 初始化变量

        /// <summary>
        /// Stores the export parameters and the signal list, and takes the time range and instant
        /// index from the user selection. exportUserSelTmpParam is dereferenced at once, so it must
        /// not be null.
        /// </summary>
        protected void InitParams(Algorithm.ExportParam exportParam, ExportDataPlugin.ExportUserSelTmpParam exportUserSelTmpParam,
            ViewControl.CommonControl baseControl, List<Algorithm.Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;
            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            m_InstantIndex = m_UseSelParam.m_nInstantIndex;

            // The type test is false for null, so m_DataQuery is replaced only when the control
            // implements ISignalInfoQuery. Otherwise it keeps whatever value it already had.
            // SaveHorizionData and SaveVerticalData use it as a fallback source for the octave
            // weighting type.
            if (baseControl is Algorithm.ISignalInfoQuery)
                m_DataQuery = baseControl as Algorithm.ISignalInfoQuery;
            // m_ChatShortName is left unchanged when no control is given.
            if (baseControl != null)
                m_ChatShortName = baseControl.ChatShortName;
        }

        #endregion

        /// <summary>
        /// 保存数据的处理；
        /// </summary>
        /// <param name="dataCount">业务个数</param>
        /// <param name="fns">指定的文件名字符串集合；</param>
        /// <returns>处理结果状态</returns>
        protected virtual int SaveData(long dataCount, ObdeVio.StrList fns = null)
        {
            // Result returned when SaveData is not overridden.
            return -1;
        }

        #region 构建表头信息部分
        //构建文件的头部信息
        protected StreamWriter BuildTextHeader(string fn, Algorithm.Signal signal, int nInstantIndex, bool isPeakVally, out StatPosition[] lstStatPosition)
        {
            // Writes the header block for one output file and returns the still-open writer, which
            // the caller must later close. The blocks come in this order: optional "TOP" marker,
            // date and frequency lines, channel header row, detail row, then the reserved
            // statistic slots. Any existing file at the path is removed first.
            if (File.Exists(fn))
                File.Delete(fn);
            //独立GPS同步触发增减空行
            ObdeVio.CommonIniFile ini = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // Only a value of 1 for this hardware-config key adds the "TOP" line and an empty line
            // at the top of the file.
            bool isRemoteGPSTrig = ini.ReadInt("SystemParameter", "IsSingleExtraTrig", 0) == 1;

            StreamWriter sw = null;
            sw = InitStreamWriter(fn);
            if (isRemoteGPSTrig)
            {
                sw.WriteLine("TOP");
                sw.WriteLine("");
            }
            // The signal's start time for the chosen instant is a DateTime in binary form. It is
            // decoded here for the sample-date line.
            DateTime dt = DateTime.FromBinary(signal.GetStartSampleTime(nInstantIndex));
            bool isSaveTime = m_ExportParam.IsSaveTime;

            #region 保存属性说明

            if (m_ExportParam.IsSaveSampleDate)
                sw.WriteLine("{0}：{1}", ObdeVio.MultiLanguage.GetText(4033), dt.ToString("yyyy-MM-dd HH:mm:ss"));

            if (m_ExportParam.IsSaveSampleFreq)
                sw.WriteLine("{0}：{1}Hz", ObdeVio.MultiLanguage.GetText(4034), signal.GetSampleFreq());

            // The mark label is written without a line end, so it becomes the leading cell of the
            // next row. This lines the header up with the event column that SaveVerticalData
            // writes first. A horizontal export writes marks as a row of its own instead.
            if ((m_ExportParam.m_IsSaveMark) && (!m_ExportParam.m_IsHorizionExport))
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(1916));

            #endregion
            // 横向导出：能轻松实现表头内容(要导出的数据)靠上对齐的形式。
            #region 保存表头信息
            if (m_ExportParam.IsSaveChannelNumber)
            {
                // Tracks whether anything went onto the header row, and the row is ended only if
                // so. A horizontal export writes an empty cell but leaves this false, so when no
                // channel names follow, the next section continues on that line.
                bool isExistHeader = false;

                if (m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                else if (signal.GetSignalType() == 30)
                {
                    isExistHeader = true;
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4038));
                }
                else if (isSaveTime)//是时域信号的
                {
                    isExistHeader = true;
                    string strTime = GetTimeHeader(signal, nInstantIndex);
                    sw.Write(m_Fmt, strTime);
                }

                // In the one-file case every signal in m_Signals gets a column label. Otherwise
                // only the signal passed in gets one.
                if (m_ExportParam.IsSaveInOneFile)//将要导出到同一个文件;"手工拾取"时才会多个文件
                {
                    //正常导出 or 横向导出存在非统计量时：写入通道名。
                    if ( ! m_ExportParam.m_IsHorizionExport || IsExistStatValueExport() )
                    {
                        isExistHeader = true;
                        m_Signals.ForEach(F => sw.Write(m_Fmt, GetSignalHeader(F)));
                    }
                }
                else
                {
                    //正常导出 or 横向导出存在非统计量时：写入通道名。
                    if (!m_ExportParam.m_IsHorizionExport || IsExistStatValueExport())
                    {
                        isExistHeader = true;
                        sw.Write(m_Fmt, GetSignalHeader(signal));
                    }
                }

                if (isExistHeader)
                    sw.WriteLine("");
            }
            #endregion

            #region 保存详细信息

            // The detail row uses the same columns as the channel header: one description per
            // signal in the one-file case, or a single description otherwise.
            if (m_ExportParam.IsSaveDetail)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4036));
                if (m_ExportParam.IsSaveInOneFile)
                    m_Signals.ForEach(F => sw.Write(m_Fmt, CommonUtil.GetDesc(F)));
                else
                    sw.Write(m_Fmt, CommonUtil.GetDesc(signal));
                sw.WriteLine("");
            }

            #endregion

            // Multi-column statistic slots, one per signal, are reserved only for a one-file
            // export that is not peak/valley. Otherwise a one-element array holds a single slot
            // set, so callers must use index 0 in that case.
            if (m_ExportParam.IsSaveInOneFile && !isPeakVally)
                lstStatPosition = WriteListStatText(sw);
            else
            {
                lstStatPosition = new StatPosition[1];
                StatPosition statPosition = WriteStatText(sw, isPeakVally);
                lstStatPosition[0] = statPosition;
            }

            return sw;
        }


        /// <summary>
        /// CAN报文的txt文件表头构建；
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="signals"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="isPeakVally"></param>
        /// <param name="lstStatPosition"></param>
        /// <returns></returns>
        protected StreamWriter BuildCANHeader(string fileName, List<Algorithm.Signal> signals, int nInstantIndex, bool isPeakVally, out StatPosition[] lstStatPosition)
        {
            // Builds the CAN file name by inserting "_" plus the first signal's message name
            // before the extension. For example, "run.txt" with message name "M1" becomes
            // "run_M1.txt".
            string[] fileStrs = fileName.Split('.');
            string fileext = "." + fileStrs[fileStrs.Length - 1];
            string messageName = "_" + signals[0].StrMessageName();
            string newFile = fileName.Replace(fileext, messageName + fileext);

            if (File.Exists(newFile))
                File.Delete(newFile);
            //独立GPS同步触发增减空行
            ObdeVio.CommonIniFile ini = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            bool isRemoteGPSTrig = ini.ReadInt("SystemParameter", "IsSingleExtraTrig", 0) == 1;

            StreamWriter sw = null;
            sw = InitStreamWriter(newFile);
            if (isRemoteGPSTrig)
            {
                sw.WriteLine("TOP");
                sw.WriteLine("");
            }
            // From here on the method follows BuildTextHeader. signals[0] stands in for the single
            // signal, and the list passed in replaces m_Signals for the header and detail columns.
            // The reserved statistic slots still come from WriteListStatText, which sizes its
            // array by m_Signals.Count.
            DateTime dt = DateTime.FromBinary(signals[0].GetStartSampleTime(nInstantIndex));
            bool isSaveTime = m_ExportParam.IsSaveTime;

            #region 保存属性说明

            if (m_ExportParam.IsSaveSampleDate)
                sw.WriteLine("{0}：{1}", ObdeVio.MultiLanguage.GetText(4033), dt.ToString("yyyy-MM-dd HH:mm:ss"));

            if (m_ExportParam.IsSaveSampleFreq)
                sw.WriteLine("{0}：{1}Hz", ObdeVio.MultiLanguage.GetText(4034), signals[0].GetSampleFreq());

            if ((m_ExportParam.m_IsSaveMark) && (!m_ExportParam.m_IsHorizionExport))
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(1916));

            #endregion
            // 横向导出：能轻松实现表头内容(要导出的数据)靠上对齐的形式。
            #region 保存表头信息
            if (m_ExportParam.IsSaveChannelNumber)
            {
                bool isExistHeader = false;

                if (m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                else if (signals[0].GetSignalType() == 30)
                {
                    isExistHeader = true;
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4038));
                }
                else if (isSaveTime)//是时域信号的
                {
                    isExistHeader = true;
                    string strTime = GetTimeHeader(signals[0], nInstantIndex);
                    sw.Write(m_Fmt, strTime);
                }

                if (m_ExportParam.IsSaveInOneFile)//将要导出到同一个文件;"手工拾取"时才会多个文件
                {
                    //正常导出 or 横向导出存在非统计量时：写入通道名。
                    if (!m_ExportParam.m_IsHorizionExport || IsExistStatValueExport())
                    {
                        isExistHeader = true;
                        signals.ForEach(F => sw.Write(m_Fmt, GetSignalHeader(F)));
                    }
                }
                else
                {
                    //正常导出 or 横向导出存在非统计量时：写入通道名。
                    if (!m_ExportParam.m_IsHorizionExport || IsExistStatValueExport())
                    {
                        isExistHeader = true;
                        sw.Write(m_Fmt, GetSignalHeader(signals[0]));
                    }
                }

                if (isExistHeader)
                    sw.WriteLine("");
            }
            #endregion

            #region 保存详细信息

            if (m_ExportParam.IsSaveDetail)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4036));
                if (m_ExportParam.IsSaveInOneFile)
                    signals.ForEach(F => sw.Write(m_Fmt, CommonUtil.GetDesc(F)));
                else
                    sw.Write(m_Fmt, CommonUtil.GetDesc(signals[0]));
                sw.WriteLine("");
            }

            #endregion

            if (m_ExportParam.IsSaveInOneFile && !isPeakVally)
                lstStatPosition = WriteListStatText(sw);
            else
            {
                lstStatPosition = new StatPosition[1];
                StatPosition statPosition = WriteStatText(sw, isPeakVally);
                lstStatPosition[0] = statPosition;
            }

            return sw;
        }


        /// <summary>
        /// Creates or overwrites the file. The encoding is UTF-8 when channel names are written and
        /// Encoding.Default otherwise. Since statistic slots are later overwritten by byte offset,
        /// the offsets depend on this encoding.
        /// </summary>
        protected StreamWriter InitStreamWriter(string fn)
        {
            StreamWriter sw = null;

            if (m_ExportParam.IsSaveChannelNumber)
                sw = new StreamWriter(fn, false, System.Text.Encoding.UTF8);
            else
                sw = new StreamWriter(fn, false, System.Text.Encoding.Default);

            return sw;
        }

        /// <summary>
        /// Flushes and closes the writer. Setting the parameter to null affects only this local
        /// copy, so the caller's variable still refers to the closed writer.
        /// </summary>
        protected void CloseStream(StreamWriter sw)
        {
            if (sw != null)
            {
                sw.Flush();
                sw.Close();
                sw = null;
            }
        }

        //// <summary>
        /// 根据信号写入统计量
        /// </summary>
        /// <param name="sw">流</param>
        /// <param name="isPeakVally">是否为波峰波谷导出</param>
        private StatPosition WriteStatText(StreamWriter sw, bool isPeakVally)
        {
            // Reserves one slot per enabled statistic on its own line. For each one it writes the
            // label and flushes, so BaseStream.Position counts every character already written. It
            // then records that byte offset and writes "{0,-50}" of an empty string, which is 50
            // spaces, followed by the separator. WriteBackStatValue later writes over those spaces
            // in place, so a value must fit in the 50 bytes to leave the separator intact.
            StatPosition statPosition = new StatPosition();

            //最大最小值
            if (m_ExportParam.IsSaveMaxValue)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(626));
                sw.Flush();
                statPosition.PositionOfMaxValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            if (m_ExportParam.IsSaveMinValue)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(625));
                sw.Flush();
                statPosition.PositionOfMinValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }

            //统计量
            if (m_ExportParam.IsSavePingJun && !isPeakVally)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4081));
                sw.Flush();
                statPosition.PositionOfPingJunValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            if (m_ExportParam.IsSaveBiaoZhun && !isPeakVally)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4082));
                sw.Flush();
                statPosition.PositionOfBiaoZhunValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            if (m_ExportParam.IsSaveJunFang && !isPeakVally)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(10404));
                sw.Flush();
                statPosition.PositionOfJunFangValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            if (m_ExportParam.IsSaveFengFeng && !isPeakVally)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4083));
                sw.Flush();
                statPosition.PositionOfFengFengValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            if (m_ExportParam.IsSavePianDu && !isPeakVally)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4084));
                sw.Flush();
                statPosition.PositionOfPianDuValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }
            if (m_ExportParam.IsSaveFengDu && !isPeakVally)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4085));
                sw.Flush();
                statPosition.PositionOfFengDuValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, "");
            }

            return statPosition;
        }

        /// <summary>
        /// Writes a summary table instead of reserving slots. First comes a header row with a time
        /// label and the enabled statistic names. Then comes one row per entry in m_Signals, made
        /// of the name and the rounded statistics from lstStatPosition[i]. The array must therefore
        /// hold at least m_Signals.Count entries, not the single entry used in peak/valley mode.
        /// </summary>
        protected void BuildStatText(StreamWriter sw, string fn, Algorithm.Signal signal, int nInstantIndex, StatPosition[] lstStatPosition)
        {
            DateTime dt = DateTime.FromBinary(signal.GetStartSampleTime(nInstantIndex));
            var isSaveTime = m_ExportParam.IsSaveTime;
            if (m_ExportParam.IsSaveSampleDate)
                sw.WriteLine("{0}：{1}", ObdeVio.MultiLanguage.GetText(4033), dt.ToString("yyyy-MM-dd HH:mm:ss"));

            if (m_ExportParam.IsSaveSampleFreq)
                sw.WriteLine("{0}：{1}Hz", ObdeVio.MultiLanguage.GetText(4034), signal.GetSampleFreq());

            if (m_ExportParam.IsSaveChannelNumber)
            {
                if (signal.GetSignalType() == 30)
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4038));
                else if (isSaveTime)//是时域信号的
                {
                    // Picks the first-column label. A block-serial signal shows its x unit in
                    // brackets, relative time uses text 4037, and absolute time fills the start
                    // date into text 4039.
                    string timeMark = "";
                    if (signal.IsBlcokSerial())
                        timeMark = "[" + signal.GetXUnit() + "]";
                    else if (m_ExportParam.IsRelativeTime)
                        timeMark = ObdeVio.MultiLanguage.GetText(4037);
                    else
                        timeMark = string.Format(ObdeVio.MultiLanguage.GetText(4039), dt.ToString("yyyy-MM-dd HH:mm:ss"));

                    sw.Write(m_Fmt, timeMark);
                }
                else
                    sw.Write(m_Fmt, "");

                #region 保存统计量表头信息
                if (m_ExportParam.IsSaveMaxValue)
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(626));
                if (m_ExportParam.IsSaveMinValue)
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(625));

                if (m_ExportParam.IsSavePingJun)
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4081));
                if (m_ExportParam.IsSaveBiaoZhun)
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4082));
                if (m_ExportParam.IsSaveJunFang)
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(10404));
                if (m_ExportParam.IsSaveFengFeng)
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4083));
                if (m_ExportParam.IsSavePianDu)
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4084));
                if (m_ExportParam.IsSaveFengDu)
                    sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4085));
                sw.WriteLine("");
                #endregion
            }

            #region 保存统计量
            for (int i = 0; i < m_Signals.Count; ++i)
            {
                Algorithm.Signal value = m_Signals[i];
                StatPosition statPosition = lstStatPosition[i];

                int digitalCount = GetDigitalCount();

                // Each summary row starts with the signal's name in the first column, under the
                // time label.
                sw.Write(m_Fmt, value.GetName());
                if (m_ExportParam.IsSaveMaxValue)
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(statPosition.MaxValue.Y, digitalCount));
                if (m_ExportParam.IsSaveMinValue)
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(statPosition.MinValue.Y, digitalCount));
                if (m_ExportParam.IsSavePingJun)
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(statPosition.PingJunValue, digitalCount));
                if (m_ExportParam.IsSaveBiaoZhun)
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(statPosition.BiaoZhunValue, digitalCount));
                if (m_ExportParam.IsSaveJunFang)
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(statPosition.JunFangValue, digitalCount));
                if (m_ExportParam.IsSaveFengFeng)
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(statPosition.FengFengValue, digitalCount));
                if (m_ExportParam.IsSavePianDu)
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(statPosition.PianDuValue, digitalCount));
                if (m_ExportParam.IsSaveFengDu)
                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(statPosition.FengDuValue, digitalCount));
                sw.WriteLine("");
            }
            #endregion
        }

        //// <summary>
        /// 根据信号写入统计量
        /// </summary>
        /// <param name="sw">流</param>
        private StatPosition[] WriteListStatText(StreamWriter sw)
        {
            // Like WriteStatText, but each statistic line holds one 50‑space slot per signal, so
            // the values line up under the channel columns. For example, with 3 signals and only
            // the maximum enabled, the line is the label followed by three slots, and three
            // offsets are stored, one in each StatPosition. The stream is flushed before each
            // offset is read, because StreamWriter buffers text.
            int count = m_Signals.Count;

            StatPosition[] lstStatPosition = new StatPosition[count];
            for (int i = 0; i < count; ++i)
                lstStatPosition[i] = new StatPosition();

            //最大最小值
            if (m_ExportParam.IsSaveMaxValue)
            {
                // In vertical exports with marks, an empty leading cell matches the event column,
                // so the label falls under the time column as it does in the data rows.
                if ((m_ExportParam.m_IsSaveMark) && !(m_ExportParam.m_IsHorizionExport))
                    sw.Write(m_Fmt, "");

                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(626));

                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition statPosition = lstStatPosition[i];
                    statPosition.PositionOfMaxValue = sw.BaseStream.Position;

                    sw.Write("{0,-50}" + m_Separator, "");
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSaveMinValue)
            {
                if ((m_ExportParam.m_IsSaveMark) && (!m_ExportParam.m_IsHorizionExport))
                    sw.Write(m_Fmt, "");

                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(625));

                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition statPosition = lstStatPosition[i];
                    statPosition.PositionOfMinValue = sw.BaseStream.Position;

                    sw.Write("{0,-50}" + m_Separator, "");
                }
                sw.WriteLine();
            }

            //统计量
            if (m_ExportParam.IsSavePingJun)
            {
                if ((m_ExportParam.m_IsSaveMark) && !(m_ExportParam.m_IsHorizionExport))
                    sw.Write(m_Fmt, "");

                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4081));

                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition statPosition = lstStatPosition[i];
                    statPosition.PositionOfPingJunValue = sw.BaseStream.Position;

                    sw.Write("{0,-50}" + m_Separator, "");
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSaveBiaoZhun)
            {
                if ((m_ExportParam.m_IsSaveMark) && (!m_ExportParam.m_IsHorizionExport))
                    sw.Write(m_Fmt, "");

                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4082));

                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition statPosition = lstStatPosition[i];
                    statPosition.PositionOfBiaoZhunValue = sw.BaseStream.Position;

                    sw.Write("{0,-50}" + m_Separator, "");
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSaveJunFang)
            {
                if ((m_ExportParam.m_IsSaveMark) && (!m_ExportParam.m_IsHorizionExport))
                    sw.Write(m_Fmt, "");

                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(10404));

                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition statPosition = lstStatPosition[i];
                    statPosition.PositionOfJunFangValue = sw.BaseStream.Position;

                    sw.Write("{0,-50}" + m_Separator, "");
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSaveFengFeng)
            {
                if ((m_ExportParam.m_IsSaveMark) && (!m_ExportParam.m_IsHorizionExport))
                    sw.Write(m_Fmt, "");

                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4083));

                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition statPosition = lstStatPosition[i];
                    statPosition.PositionOfFengFengValue = sw.BaseStream.Position;

                    sw.Write("{0,-50}" + m_Separator, "");
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSavePianDu)
            {
                if ((m_ExportParam.m_IsSaveMark) && (!m_ExportParam.m_IsHorizionExport))
                    sw.Write(m_Fmt, "");

                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4084));

                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition statPosition = lstStatPosition[i];
                    statPosition.PositionOfPianDuValue = sw.BaseStream.Position;

                    sw.Write("{0,-50}" + m_Separator, "");
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSaveFengDu)
            {

                if ((m_ExportParam.m_IsSaveMark) && (!m_ExportParam.m_IsHorizionExport))
                    sw.Write(m_Fmt, "");

                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4085));

                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition statPosition = lstStatPosition[i];
                    statPosition.PositionOfFengDuValue = sw.BaseStream.Position;

                    sw.Write("{0,-50}" + m_Separator, "");
                }
                sw.WriteLine();
            }

            return lstStatPosition;
        }


        /// <summary>
        /// 回写统计量的值，根据具体的算法来回写；
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="signal"></param>
        /// <param name="statPosition"></param>
        /// <param name="isPeakVally"></param>
        protected void WriteBackStatValue(StreamWriter sw, Algorithm.Signal signal, StatPosition statPosition, bool isPeakVally)
        {
            // Fills the slots reserved by the header writers with the final values. A null writer
            // is ignored, and type 30 signals get nothing, so their slots stay blank. Each write
            // flushes pending text before the seek, because the seek acts on BaseStream directly.
            // The stream is left just after the last value, so this call belongs after all data
            // rows, and any row written later would overwrite existing text.
            if (sw == null)
                return;

            int digitalCount = GetDigitalCount();

            if (signal.GetSignalType() == 30)
                return;

            if (m_ExportParam.IsSaveMaxValue)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfMaxValue, SeekOrigin.Begin);
                // Max and min are written together with the x where they occurred, formatted by
                // GetMaxMinOutPutString. The other statistics are written as a bare rounded
                // number.
                double x = statPosition.MaxValue.X;
                double y = statPosition.MaxValue.Y;
                sw.Write(GetMaxMinOutPutString(signal, x, y));
            }

            if (m_ExportParam.IsSaveMinValue)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfMinValue, SeekOrigin.Begin);
                double x = statPosition.MinValue.X;
                double y = statPosition.MinValue.Y;
                sw.Write(GetMaxMinOutPutString(signal, x, y));
            }

            if (m_ExportParam.IsSavePingJun && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfPingJunValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.PingJunValue, digitalCount));
            }
            if (m_ExportParam.IsSaveBiaoZhun && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfBiaoZhunValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.BiaoZhunValue, digitalCount));
            }

            if (m_ExportParam.IsSaveJunFang && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfJunFangValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.JunFangValue, digitalCount));
            }
            if (m_ExportParam.IsSaveFengFeng && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfFengFengValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.FengFengValue, digitalCount));
            }
            if (m_ExportParam.IsSavePianDu && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfPianDuValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.PianDuValue, digitalCount));
            }
            if (m_ExportParam.IsSaveFengDu && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfFengDuValue, SeekOrigin.Begin);
                sw.Write("{0}", ObdeVio.ExtFun.Round(statPosition.FengDuValue, digitalCount));
            }
        }
        #endregion


        /// <summary>
        ///  该方法已经进行抽象，之后的导出需要根据该函数的内容处理没的导出格式；
        /// </summary>
        /// <param name="sw">文本导出requires</param>
        /// <param name="data"></param>
        /// <param name="xData"></param>
        /// <param name="dataAve"></param>
        /// <param name="dataCount"></param>
        /// <param name="signalCount"></param>
        /// <param name="signal"></param>
        /// <param name="sns"></param>
        protected void WriteData2File(StreamWriter sw, double[] data, double[] xData, double[] dataAve,
            long dataCount, int signalCount, Algorithm.Signal signal, string[] sns = null)
        {
            // Does nothing without a writer. Otherwise it chooses the layout: horizontal puts the
            // x values in one row and each signal in its own row, while vertical puts each x on
            // its own row with one column per signal.
            if (sw == null)
                return;

            if (m_ExportParam.m_IsHorizionExport)
                SaveHorizionData(sw, data, xData, dataAve, dataCount, signalCount, signal, sns);
            else
                SaveVerticalData(sw, data, xData, dataAve, dataCount, signalCount, signal, sns);
        }


        /// <summary>
        /// 横向导出数据；
        /// </summary>
        protected void SaveHorizionData(StreamWriter sw, double[] data, double[] xData, double[] dataAve,
           long dataCount, int signalCount, Algorithm.Signal signal, string[] sns = null)
        {
            // data is signal-major: value i of signal j sits at data[i + dataCount × j]. For
            // example, with dataCount 4, index 1 of the third signal (j = 2) is data[9]. The
            // octave, type 15, block-serial and time branches all share this indexing.
            int nNS = 0;
            int digitalCount = GetDigitalCount();
            int xDigitalCount = Algorithm.Signal.GetXDigitalCount(signal);
            int signalType = signal.GetSignalType();
            // Start time of instant 0. GetValueTime uses it as the base from which absolute time
            // strings are worked out.
            long tigerCnt = signal.GetStartSampleTime(0);
            var isSaveTime = m_ExportParam.IsSaveTime;
            var timeType = CommonUtil.GetTimeType(m_ExportParam);

            #region 横向输出事件标记

            // The event row matches each column to an event whose position equals x × sample rate.
            // A column at 0.25 s sampled at 1000 Hz matches an event at 250, with equality tested
            // by IsValueEqual. Without a project the list stays empty, so every cell is blank.
            if (m_ExportParam.m_IsSaveMark)
            {
                sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(1916));

                List<Algorithm.SampleEvent> lstSampleEvent = new List<Algorithm.SampleEvent>();
                if (m_Project != null)
                    lstSampleEvent = m_Project.GetActiveIRun().GetEventCollect().GetSampleEvent();

                for (int i = 0; i < dataCount; ++i)
                {
                    double sampleFreq = signal.GetSampleFreq();
                    Algorithm.SampleEvent sampleEvent = lstSampleEvent.Find(F =>
                        Algorithm.SignalAttri.IsValueEqual(F.m_nEventPos, xData[i] * sampleFreq));
                    if (sampleEvent != null)
                    {
                        // An event with no text is shown as text 4116.
                        string strEvent = string.IsNullOrEmpty(sampleEvent.m_strEvent) ?
                            ObdeVio.MultiLanguage.GetText(4116) : sampleEvent.m_strEvent;

                        sw.Write(m_Fmt, strEvent);
                    }
                    else
                        sw.Write(m_Fmt, " ");
                }

                sw.WriteLine("");
            }
            #endregion

            // Octave data gets the time header cell followed by one cell per band. For the two
            // weighting markers the band cell shows a weighting label, where the weighting type
            // comes from the signal itself or else from m_DataQuery. The markers are matched
            // within ±0.1.
            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(signalType))//倍频类型
            {
                sw.Write(m_Fmt, GetTimeHeader(signal, m_InstantIndex));
                for (var i = 0; i < dataCount; i++)
                {

                    //计权A的值为-10000.0; 计权C的值为-20000.0
                    if (Math.Abs(xData[i] - (-10000.0)) < 0.1
                        || Math.Abs(xData[i] - (-20000.0)) < 0.1)
                    {
                        string key = "WeightType";
                        object objWeight;
                        if (signal.GetParamValue(key, null, out objWeight)
                            || (m_DataQuery != null && m_DataQuery.GetParamValue(signalType, signal.GetSerialNumber(), key, out objWeight)))
                            sw.Write(m_Fmt, Display.ViewDefine.FormatOctaveString(xData[i], (int)objWeight));
                    }
                    else
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], xDigitalCount));
                }
                sw.WriteLine("");
                // Each signal then takes one row of its band values, led by its channel name when
                // names are exported.
                for (var j = 0; j < signalCount; j++)
                {
                    if (m_ExportParam.IsSaveChannelNumber)
                        sw.Write(m_Fmt, GetSignalHeader(m_Signals[j]));
                    for (var i = 0; i < dataCount; i++)
                    {
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(data[i + dataCount * j], digitalCount));
                    }
                    sw.WriteLine("");
                }
                return;
            }

            switch (signalType)
            {
                // Type 30 data holds three values per item, data[3i] to data[3i+2], with the
                // item's name in sns[i]. So sns needs dataCount entries and data needs 3 ×
                // dataCount. The column titles come from text 4083's sibling text 2652, split on
                // commas.
                case 30:
                    {
                        string fmt = "{0}" + m_Separator + "{1}" + m_Separator + "{2}" + m_Separator + "{3}";
                        for (var i = 0; i < dataCount; i++)
                        {
                            if (i == 0)
                            {
                                var names = ObdeVio.MultiLanguage.GetText(2652).Split(',');
                                for (int j = 0; j < names.Length; j++)
                                    sw.Write(m_Fmt, names[j].Trim());
                            }
                            // The line end is written before each item, so the title row is closed
                            // and each item starts on a new line. The last item's line is left
                            // without an end.
                            sw.WriteLine("");
                            sw.Write(fmt, sns[i], ObdeVio.ExtFun.Round(data[3 * i], digitalCount),
                                ObdeVio.ExtFun.Round(data[3 * i + 1], digitalCount), ObdeVio.ExtFun.Round(data[3 * i + 2], digitalCount));
                        }
                        break;
                    }
                // Each column label is a range "x[i]-x[i+1]", so xData must hold dataCount + 1
                // values. For example, x = {0, 10, 20} with dataCount 2 gives "0-10" and "10-20".
                case 15://软师索引信息
                    //既有横向导出，且“纵向导出的时间格式”不同
                    sw.Write(m_Fmt, GetTimeHeader(signal, m_InstantIndex));
                    for (var i = 0; i < dataCount; i++)
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], xDigitalCount)
                            + "-" + ObdeVio.ExtFun.Round(xData[i + 1], xDigitalCount));

                    sw.WriteLine("");
                    for (var j = 0; j < signalCount; j++)
                    {
                        if (m_ExportParam.IsSaveChannelNumber)
                            sw.Write(m_Fmt, GetSignalHeader(m_Signals[j]));
                        for (var i = 0; i < dataCount; i++)
                            sw.Write(m_Fmt, ObdeVio.ExtFun.Round(data[i + dataCount * j], digitalCount));
                        sw.WriteLine("");
                    }
                    break;
                default:
                    // Block-serial x values, such as frames or orders, are written as rounded
                    // numbers in one header row, followed by one row per signal.
                    if (signal.IsBlcokSerial())//判断是否为块序列类型，该属性用(帧/阶次)等离散独立分析项目
                    {
                        //同选定通道名一起导出表头，否则没有表头，仅导出了坐标信息(时间与其他离散单位);
                        sw.Write(m_Fmt, GetTimeHeader(signal, m_InstantIndex));

                        for (var i = 0; i < dataCount; i++)
                            sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], xDigitalCount));
                        sw.WriteLine("");
                        for (var j = 0; j < signalCount; j++)
                        {
                            if (m_ExportParam.IsSaveChannelNumber)
                                sw.Write(m_Fmt, GetSignalHeader(m_Signals[j]));

                            for (var i = 0; i < dataCount; i++)
                                sw.Write(m_Fmt, ObdeVio.ExtFun.Round(data[i + dataCount * j], digitalCount));
                            sw.WriteLine("");
                        }
                    }
                    else if (m_ExportParam.IsRelativeTime)//相对开始时间
                    {
                        if (isSaveTime)
                        {
                            sw.Write(m_Fmt, GetTimeHeader(signal, m_InstantIndex));
                            for (var i = 0; i < dataCount; i++)
                                sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], xDigitalCount));
                            sw.WriteLine("");
                        }
                        for (int j = 0; j < signalCount; j++)
                        {
                            if (m_ExportParam.IsSaveChannelNumber)
                                sw.Write(m_Fmt, GetSignalHeader(m_Signals[j]));
                            for (int i = 0; i < dataCount; i++)
                            {
                                string str = TransforData(m_Signals[j].GetSignalType(),
                                    m_Signals[j].GetMeasureType(), data[i + dataCount * j], digitalCount);
                                sw.Write(m_Fmt, str);
                            }
                            sw.WriteLine("");
                        }
                        if ((dataAve != null) && (dataAve.Length > 0))
                        {
                            sw.Write(m_Fmt, "Ave");
                            for (int i = 0; i < dataAve.Length; i++)
                                sw.Write(m_Fmt, ObdeVio.ExtFun.Round(dataAve[i], digitalCount));
                            sw.WriteLine("");
                        }
                    }
                    else
                    {
                        // Absolute time turns each x into a formatted time string through
                        // GetValueTime. In this branch the average row comes before the signal
                        // rows.
                        var timeFormat = CommonUtil.GetTimeFormatString(xDigitalCount);
                        if (isSaveTime)
                        {
                            sw.Write(m_Fmt, GetTimeHeader(signal, m_InstantIndex));

                            var addInfo = signal.GetSuperAddInfo();
                            for (int i = 0; i < dataCount; i++)
                            {
                                var time = signal.GetValueTime(addInfo, tigerCnt,
                                    xData[i], timeType, out nNS).ToString(timeFormat);
                                // In GPS time the extra count from GetValueTime is divided by
                                // 1000, formatted with three decimals, and appended without its
                                // leading digit. For example, 456 becomes "0.456", and ".456" is
                                // appended.
                                if (m_ExportParam.IsGPSTime)
                                {
                                    var strnNS = string.Format("{0:F3}", nNS / 1000.0);
                                    time += strnNS.Substring(1, strnNS.Length - 1);
                                }

                                sw.Write(m_Fmt, time);
                            }
                            sw.WriteLine("");
                        }
                        if ((dataAve != null) && (dataAve.Length > 0))
                        {
                            sw.Write(m_Fmt, "Ave");
                            for (int i = 0; i < dataAve.Length; i++)
                                sw.Write(m_Fmt, ObdeVio.ExtFun.Round(dataAve[i], digitalCount));
                            sw.WriteLine("");
                        }
                        for (int j = 0; j < signalCount; j++)
                        {
                            if (m_ExportParam.IsSaveChannelNumber)
                                sw.Write(m_Fmt, GetSignalHeader(m_Signals[j]));
                            for (int i = 0; i < dataCount; i++)
                            {
                                string str = TransforData(m_Signals[j].GetSignalType(),
                                    m_Signals[j].GetMeasureType(), data[i + dataCount * j], digitalCount);
                                sw.Write(m_Fmt, str);
                            }
                            sw.WriteLine("");
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// 该方法已经进行抽象，之后的导出需要根据该函数的内容处理没的导出格式；
        /// </summary>
        /// <param name="sw">文本导出requires</param>
        /// <param name="data"></param>
        /// <param name="xData"></param>
        /// <param name="dataAve"></param>
        /// <param name="dataCount"></param>
        /// <param name="signalCount"></param>
        /// <param name="signal"></param>
        /// <param name="sns"></param>
        protected void SaveVerticalData(StreamWriter sw, double[] data, double[] xData, double[] dataAve,
           long dataCount, int signalCount, Algorithm.Signal signal, string[] sns = null)
        {
            // Writes one line per x value: an optional event cell, the x or time cell, one cell
            // per signal, and an optional average cell. Values are read from data with the
            // signal-major stride explained for SaveHorizionData.
            int nNS = 0;
            int digitalCount = GetDigitalCount();
            int xDigitalCount = Algorithm.Signal.GetXDigitalCount(signal);
            int signalType = signal.GetSignalType();
            long tigerCnt = signal.GetStartSampleTime(0);
            var isSaveTime = m_ExportParam.IsSaveTime;
            var timeType = CommonUtil.GetTimeType(m_ExportParam);
            // Same octave band labelling as the horizontal layout, but here each band label is
            // followed on the same line by every signal's value for that band.
            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(signalType))//倍频类型
            {
                for (var i = 0; i < dataCount; i++)
                {

                    //计权A的值为-10000.0; 计权C的值为-20000.0
                    if (Math.Abs(xData[i] - (-10000.0)) < 0.1
                        || Math.Abs(xData[i] - (-20000.0)) < 0.1)
                    {
                        string key = "WeightType";
                        object objWeight;
                        if (signal.GetParamValue(key, null, out objWeight)
                            || (m_DataQuery != null && m_DataQuery.GetParamValue(signalType, signal.GetSerialNumber(), key, out objWeight)))
                            sw.Write(m_Fmt, Display.ViewDefine.FormatOctaveString(xData[i], (int)objWeight));
                    }
                    else
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], xDigitalCount));
                    for (var j = 0; j < signalCount; j++)
                    {
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(data[i + dataCount * j], digitalCount));
                    }
                    sw.WriteLine("");
                }
                return;
            }

            switch (signalType)
            {
                // Same type 30 item table as the horizontal layout, one line per item after the
                // comma-split titles.
                case 30:
                    {
                        string fmt = "{0}" + m_Separator + "{1}" + m_Separator + "{2}" + m_Separator + "{3}";
                        for (var i = 0; i < dataCount; i++)
                        {
                            if (i == 0)
                            {//标题文字
                                var names = ObdeVio.MultiLanguage.GetText(2652).Split(',');
                                for (int j = 0; j < names.Length; j++)
                                    sw.Write(m_Fmt, names[j].Trim());
                            }
                            sw.WriteLine("");
                            sw.Write(fmt, sns[i], ObdeVio.ExtFun.Round(data[3 * i], digitalCount),
                                ObdeVio.ExtFun.Round(data[3 * i + 1], digitalCount), ObdeVio.ExtFun.Round(data[3 * i + 2], digitalCount));
                        }

                        break;
                    }
                // Same "x[i]-x[i+1]" range labels as the horizontal layout, so xData again needs
                // dataCount + 1 values, each followed by the signals' values.
                case 15://软师索引信息
                    for (var i = 0; i < dataCount; i++)
                    {
                        sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], xDigitalCount)
                            + "-" + ObdeVio.ExtFun.Round(xData[i + 1], xDigitalCount));
                        for (var j = 0; j < signalCount; j++)
                        {
                            sw.Write(m_Fmt, ObdeVio.ExtFun.Round(data[i + dataCount * j], digitalCount));
                        }
                        sw.WriteLine("");
                    }
                    break;
                default:
                    // Block-serial rows start with the rounded x value, with no event or time
                    // conversion.
                    if (signal.IsBlcokSerial())//判断是否为块序列类型，该属性用(帧/阶次)等离散独立分析项目
                    {
                        for (var i = 0; i < dataCount; i++)
                        {
                            sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], xDigitalCount));
                            for (var j = 0; j < signalCount; j++)
                                sw.Write(m_Fmt, ObdeVio.ExtFun.Round(data[i + dataCount * j], digitalCount));
                            sw.WriteLine("");
                        }
                    }
                    else
                    {
                        // Events are loaded only when marks are requested and a project exists.
                        // Otherwise the list stays empty, and every event cell is a single space.
                        List<Algorithm.SampleEvent> lstSampleEvent = new List<Algorithm.SampleEvent>();
                        if (m_ExportParam.m_IsSaveMark && m_Project != null)
                            lstSampleEvent = m_Project.GetActiveIRun().GetEventCollect().GetSampleEvent();

                        // In relative-time rows the time cell is the rounded x value itself.
                        if (m_ExportParam.IsRelativeTime)
                        {
                            double sampleFreq = signal.GetSampleFreq();
                            for (int i = 0; i < dataCount; i++)
                            {
                                if (m_ExportParam.m_IsSaveMark)
                                {
                                    Algorithm.SampleEvent sampleEvent = lstSampleEvent.Find(F =>
                                        Algorithm.SignalAttri.IsValueEqual(F.m_nEventPos, xData[i] * sampleFreq));
                                    if (sampleEvent != null)
                                    {
                                        // Here a space is appended only to real event text. The
                                        // fallback text 4116 is written as is, whereas the
                                        // absolute-time branch appends the space in both cases.
                                        string strEvent = string.IsNullOrEmpty(sampleEvent.m_strEvent) ?
                                            ObdeVio.MultiLanguage.GetText(4116) : sampleEvent.m_strEvent + " ";
                                        sw.Write(m_Fmt, strEvent);
                                    }
                                    else
                                    {
                                        sw.Write(m_Fmt, " ");
                                    }
                                }

                                if (isSaveTime)
                                {
                                    #region DHDAE-329_“增加数据存储后是否有留白的选项”
                                    // A bare line break goes in before the time cell when x has
                                    // advanced by at least two sample periods since the last row.
                                    // At 1000 Hz the threshold is 0.002: rows at 0.010 and then
                                    // 0.013 differ by 0.003, so a line break is written. In this
                                    // branch the check runs only when the time column is written.
                                    if (m_ExportParam.IsTrigExistBlankLine)
                                    {
                                        double sec = xData[i] - m_LastTime;
                                        if (sec >= 2.0 / sampleFreq)
                                            sw.Write(Environment.NewLine);
                                        m_LastTime = xData[i];
                                    }
                                    #endregion

                                    sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[i], xDigitalCount));
                                }

                                for (int j = 0; j < signalCount; j++)
                                {
                                    string str = TransforData(m_Signals[j].GetSignalType(),
                                        m_Signals[j].GetMeasureType(), data[i + dataCount * j], digitalCount);
                                    sw.Write(m_Fmt, str);
                                }

                                // The average for row i is written only while dataAve has an
                                // element at i, using m_Fmt2.
                                if (dataAve != null && dataAve.Length > i)
                                    sw.Write(m_Fmt2, ObdeVio.ExtFun.Round(dataAve[i], digitalCount));
                                sw.WriteLine("");
                            }
                        }
                        else
                        {
                            var timeFormat = CommonUtil.GetTimeFormatString(xDigitalCount);
                            // Seeds m_LastTime from the first x of the first block in an export,
                            // so the first row's gap is measured against itself and adds no line
                            // break. Later blocks compare against the last row of the block
                            // before.
                            if (m_IsFirst)
                            {
                                m_LastTime = xData[0];
                                m_IsFirst = false;
                            }

                            GetAllOutputMachine(signal);
                            double sampleFreq = signal.GetSampleFreq();
                            var addInfo = signal.GetSuperAddInfo();
                            for (int i = 0; i < dataCount; i++)
                            {
                                if (m_ExportParam.m_IsSaveMark)
                                {
                                    Algorithm.SampleEvent sampleEvent = lstSampleEvent.Find(F =>
                                        Algorithm.SignalAttri.IsValueEqual(F.m_nEventPos, xData[i] * sampleFreq));
                                    if (sampleEvent != null)
                                    {
                                        string strEvent;
                                        strEvent = (string.IsNullOrEmpty(sampleEvent.m_strEvent) ? ObdeVio.MultiLanguage.GetText(4116) : sampleEvent.m_strEvent) + " ";
                                        sw.Write(m_Fmt, strEvent);
                                    }
                                    else
                                    {
                                        sw.Write(m_Fmt, " ");
                                    }
                                }

                                #region DHDAE-329_“增加数据存储后是否有留白的选项”
                                // Same two-period gap rule as the relative branch. Here it runs
                                // whether or not the time column is written, after the event cell
                                // and before the time cell.
                                if (m_ExportParam.IsTrigExistBlankLine)
                                {
                                    double sec = xData[i] - m_LastTime;
                                    if (sec >= 2.0 / sampleFreq)
                                        sw.Write(Environment.NewLine);
                                    m_LastTime = xData[i];
                                }
                                #endregion

                                if (isSaveTime)
                                {
                                    var time = signal.GetValueTime(addInfo, tigerCnt,
                                        xData[i], timeType, out nNS).ToString(timeFormat);
                                    if (m_ExportParam.IsGPSTime)
                                    {
                                        var strnNS = string.Format("{0:F3}", nNS / 1000.0);
                                        time += strnNS.Substring(1, strnNS.Length - 1);
                                    }
                                    sw.Write(m_Fmt, time);
                                }

                                for (int j = 0; j < signalCount; j++)
                                {
                                    string str = TransforData(m_Signals[j].GetSignalType(),
                                        m_Signals[j].GetMeasureType(), data[i + dataCount * j], digitalCount);
                                    sw.Write(m_Fmt, str);
                                }

                                // The average is written without a format string and the line is
                                // then ended.
                                if (dataAve != null && dataAve.Length > i)
                                    sw.Write(ObdeVio.ExtFun.Round(dataAve[i], digitalCount));
                                sw.WriteLine("");
                            }
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Always returns false and leaves the writer as it is.
        /// </summary>
        protected bool CheckFileSizeLimit(ref StreamWriter sw)
        {
            return false;
        }

        /// <summary>
        /// Keeps a running maximum and minimum, with their x positions, across every block passed
        /// in for one StatPosition. The first call with data seeds both from data[0]. When indexes
        /// is given, as for peak/valley values, data[k] maps to xData[indexes[k]] rather than
        /// xData[k]. A null StatPosition is ignored.
        /// </summary>
        protected void SetMaxMin(double[] data, double[] xData, ref StatPosition statPosition, int[] indexes = null)
        {
            if (statPosition == null)
                return;
            int index = -1;
            double maxMin = 0.0;
            if (!statPosition.IsInitMaxMin && data != null && data.Length > 0)
            {
                statPosition.MaxValue.Y = statPosition.MinValue.Y = data[0];
                statPosition.MaxValue.X = statPosition.MinValue.X = (indexes == null) ? xData[0] : xData[indexes[0]];
                statPosition.IsInitMaxMin = true;
            }
            // The maximum is also needed when only peak-to-peak is requested. A returned index
            // above -1 counts as found. The stored value is replaced only by a strictly larger
            // one, so on a tie the earlier x is kept. For example, blocks {3, 7, 1} and then {5,
            // 7} keep the maximum 7 at its first x.
            if (m_ExportParam.IsSaveMaxValue || m_ExportParam.IsSaveFengFeng)
            {
                index = ObdeVio.ExtFun.GetMax(data, out maxMin);
                if (index > -1 && maxMin > statPosition.MaxValue.Y)
                {
                    statPosition.MaxValue.Y = maxMin;
                    if (indexes == null)
                        statPosition.MaxValue.X = xData[index];
                    else
                        statPosition.MaxValue.X = xData[indexes[index]];
                }
            }
            // The minimum follows the same rule and is replaced only by a strictly smaller value,
            // so the first x of an equal minimum stays.
            if (m_ExportParam.IsSaveMinValue || m_ExportParam.IsSaveFengFeng)
            {
                index = ObdeVio.ExtFun.GetMin(data, out maxMin);
                if (index > -1 && maxMin < statPosition.MinValue.Y)
                {
                    statPosition.MinValue.Y = maxMin;
                    if (indexes == null)
                        statPosition.MinValue.X = xData[index];
                    else
                        statPosition.MinValue.X = xData[indexes[index]];
                }
            }
        }

        /// <summary>
        /// 固定数据的个数
        /// </summary>
        /// <param name="lstTempData"></param>
        /// <param name="readMaxCount"></param>
        /// <param name="lstReadRealCount"></param>
        /// <param name="lstData"></param>
        protected void FillData(List<double> lstTempData, long readMaxCount, List<long> lstReadRealCount, out double[] lstData)
        {
            // Packs reads of different lengths into fixed blocks of readMaxCount values, one block
            // per signal, padded with zeros. Empty or zero inputs yield an empty array. For
            // example, readMaxCount 4, real counts {3, 2} and temp {a, b, c, d, e} give {a, b, c,
            // 0, d, e, 0, 0}.
            lstData = new double[0];
            if (lstTempData == null || lstTempData.Count == 0 || readMaxCount == 0 || lstReadRealCount == null || lstReadRealCount.Count == 0)
                return;

            int count = lstReadRealCount.Count;
            lstData = new double[readMaxCount * count];
            var source = lstTempData.ToArray();

            for (int i = 0; i < count; ++i)
            {
                double[] tempData = new double[readMaxCount];
                long pos = 0;
                // Signal i's values start in lstTempData after the real counts of all signals
                // before it. The first signal starts at 0, and the second starts at count[0].
                if (i == 0)
                    pos = 0;
                else
                {
                    for (int j = 0; j < i; j++)
                        pos += lstReadRealCount[j];
                }

                // A real count above readMaxCount makes Array.Copy throw, because the temporary
                // block is too short.
                Array.Copy(source, pos, tempData, 0, lstReadRealCount[i]);
                Array.Copy(tempData, 0, lstData, i * readMaxCount, readMaxCount);
            }
        }

        /// <summary>
        /// 文本输出波峰波谷的数据到文件
        /// </summary>
        /// <param name="sw">调用流</param>
        /// <param name="data">数据</param>
        /// <param name="xData">时间信息</param>
        /// <param name="signal">信号</param>
        /// <param name="isPeak">true表示的求波峰值，false否则求波谷值</param>
        protected void WritePVData2File(StreamWriter sw, double[] data, double[] xData, Algorithm.Signal signal, StatPosition statPosition, bool isPeak)
        {
            // Finds the peaks or valleys of one data block and writes one line per point found: an
            // optional time cell, then the rounded value with m_Fmt2 and a line end. The same call
            // also updates the running extremes. timeType is 0 for relative time, 1 for GPS and 2
            // for computer time, with relative taking precedence.
            if (sw == null)
                return;
            int timeType = 0;
            if (m_ExportParam.IsRelativeTime)
                timeType = 0;
            else if (m_ExportParam.IsGPSTime)
                timeType = 1;
            else if (m_ExportParam.IsComputerTime)
                timeType = 2;

            int allCount = 0;
            int digitalCount = GetDigitalCount();
            int xDigitalCount = Algorithm.Signal.GetXDigitalCount(signal);
            bool isEqualZero = false;
            int[] indexes = null;
            double[] fvalue = null;
            bool isSaveTime = m_ExportParam.IsSaveTime;
            long tigerCnt = signal.GetStartSampleTime(0);

            // allCount is the number of points found. fvalue holds their values and indexes their
            // positions within data, and therefore within xData.
            if (isPeak)
                allCount = m_fpv.FindPeak(data, out fvalue, out indexes, ref isEqualZero);
            else
                allCount = m_fpv.FindVally(data, out fvalue, out indexes, ref isEqualZero);

            if (indexes != null && indexes.Length > 0 && allCount > 0)
            {
                // Passing indexes makes SetMaxMin take each extreme's x from the original sample
                // position of the peak or valley, not from its place in fvalue.
                if (isPeak)
                    SetMaxMin(fvalue, xData, ref statPosition, indexes);
                else
                    SetMaxMin(fvalue, xData, ref statPosition, indexes);

                var timeFormat = CommonUtil.GetTimeFormatString(xDigitalCount);
                var addInfo = signal.GetSuperAddInfo();

                for (int i = 0; i < allCount; ++i)
                {
                    if (isSaveTime)
                    {
                        // Relative time writes the original x of the point. Absolute time turns
                        // that x into a time string with the timeType chosen above.
                        if (m_ExportParam.IsRelativeTime)
                            sw.Write(m_Fmt, ObdeVio.ExtFun.Round(xData[indexes[i]], xDigitalCount));
                        else
                        {
                            var ns = 0;
                            sw.Write(m_Fmt, signal.GetValueTime(addInfo, tigerCnt, xData[indexes[i]],
                                timeType, out ns, 0).ToString(timeFormat));
                        }
                    }

                    sw.WriteLine(m_Fmt2, ObdeVio.ExtFun.Round(fvalue[i], digitalCount));
                }
            }

            indexes = null;
            fvalue = null;
        }

    }

}
