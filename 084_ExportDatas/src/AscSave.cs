/*
 * Writes selected signal data to ASC text files. Save copies the file and project settings from a
 * DataExport, fills the shared fields through InitParams, works out how many samples the chosen
 * time span holds and passes that count to the overridable SaveData. The helpers SaveData can call
 * create a header or stream, write sample rows in a horizontal or vertical layout depending on the
 * signal type, and write peak or valley points. Statistics use two passes: a label and a blank
 * 50-character slot are written first and the slot's byte offset is kept in a StatPosition.
 * SetMaxMin updates that StatPosition as blocks of data pass, and WriteBackStatValue later seeks
 * to each offset and writes the value over the blank. Every Save resets m_IsFirst so that the
 * first block written by SaveAscData records its starting x in m_LastTime.
 */
using ExportDatas.Source.DataExport;
using Algorithm;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObdeVio;
namespace ExportDatas
{
    /// <summary>
    /// asc格式保存
    /// </summary>
    class AscSave : Save
    {
        /// <summary>
        /// Holds the x value of the first sample that SaveAscData writes after a Save; SaveAscData
        /// sets it while m_IsFirst is true.
        /// </summary>
        protected double m_LastTime;
        /// <summary>
        /// Stays true until SaveAscData handles its first block; Save sets it back to true so each
        /// export records its own starting x.
        /// </summary>
        protected bool m_IsFirst = true;
        /// <summary>
        /// Peak and valley finder shared by every WritePVData2File call on this instance.
        /// </summary>
        protected Algorithm.FindPeakVally m_fpv = new Algorithm.FindPeakVally();

        public AscSave()
        { }

        /// <param name="fns">保存时的文件名集合, 只有保存多文件才用</param>
        public int Save(DataExport dataExport, StrList fns = null)
        {
            // The file name, extension, time and project are copied before anything is written, so
            // SaveData and the header helpers read them from this instance rather than from
            // dataExport.
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;
            // InitParams must run before the signal count check and the sample count below, since
            // it sets m_Signals, m_StartTime and m_EndTime.
            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam, dataExport.m_BaseControl, dataExport.m_Signals);
            m_PickData = new ExportDatas.Source.PickData.PickData(dataExport.m_ExportParam);
            // An empty signal list ends the export with code 2 before SaveData is reached.
            if (m_Signals.Count <= 0)
            {
                return 2;
            }
            long dataCount = 0;
            // The first signal decides the sample count for every signal. For block-based signals
            // the count is that signal's maximum screen size, whatever time span was chosen.
            if (m_Signals[0].IsBlcokSerial())
            {
                dataCount = m_Signals[0].GetMaxScreenSize();
            }
            else
            {
                // For other signals the count is the span times the sample rate, rounded up, plus
                // one so that both end points are included. For example, 1000 Hz over 0 to 2.5
                // seconds gives ceil(2500) + 1 = 2501 samples.
                dataCount = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            }

            // Reset so that SaveAscData captures the first x value of this export and not one left
            // over from an earlier Save.
            m_IsFirst = true;

            // Whatever SaveData returns becomes the result of Save.
            return SaveData(dataCount, fns);
        }

        /// <summary>
        /// Copies the export settings, the signal list and the time span into the shared fields;
        /// m_SignalCount is fixed here from the list passed in.
        /// </summary>
        protected void InitParams(Algorithm.ExportParam exportParam, ExportDataPlugin.ExportUserSelTmpParam exportUserSelTmpParam,
            ViewControl.CommonControl baseControl, List<Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;
            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            // m_DataQuery is only replaced when the control implements ISignalInfoQuery; otherwise
            // it keeps its previous value. The octave writers treat a null query as having no
            // source for the weighting type.
            if (baseControl is Algorithm.ISignalInfoQuery)
            {
                m_DataQuery = baseControl as Algorithm.ISignalInfoQuery;
            }

            // With a null control the time span and signals are still set, and m_ChatShortName
            // keeps its earlier value.
            if (baseControl != null)
            {
                m_ChatShortName = baseControl.ChatShortName;
            }
        }

        /// <param name="dataCount"></param>
        /// <param name="fns">保存时的文件名集合, 只有保存多文件才用</param>
        protected virtual int SaveData(long dataCount, StrList fns = null)
        {
            // This base version writes nothing and returns -1. Derived savers override it to write
            // dataCount samples per signal, and Save returns their result.
            return -1;
        }

        /// <summary>
        /// 创建Asc头
        /// </summary>
        /// <param name="fn"></param>
        /// <param name="signal"></param>
        /// <param name="instantIndex"></param>
        /// <returns></returns>
        protected StreamWriter BuildAscHeader(string fn, Signal signal, int instantIndex)
        {
            // Any existing file is deleted first and the writer is opened with append off, so the
            // header always starts a new file. The returned writer stays open and the caller must
            // close it, for example with CloseStream.
            if (File.Exists(fn)) File.Delete(fn);
            StreamWriter sw = new StreamWriter(fn, false);
            sw.WriteLine("DASYLab - V 13.00.00");
            sw.WriteLine("Worksheet name: (unknown)");
            // The recording time comes from the binary DateTime stored for the given instant
            // index.
            DateTime startTime = DateTime.FromBinary(signal.GetStartSampleTime(instantIndex));
            // The date is formatted with dashes, which are then swapped for slashes. The month has
            // no leading zero and two spaces follow the comma.
            sw.WriteLine("Recording date     : {0}", startTime.ToString("yyyy-M-dd,  HH:mm:ss").Replace("-", "/"));
            sw.WriteLine("Block length       : {0}", signal.GetAnalysisBlockSize());
            // Delta is the sample interval in seconds, the reciprocal of the sample rate; 1000 Hz
            // gives 0.001.
            sw.WriteLine("Delta              : {0} sec.", 1.0f / signal.GetSampleFreq());
            // In single-file mode the header announces a time column followed by one column per
            // signal, each named by its position and unit. Otherwise it announces a single channel
            // with the given signal's unit.
            if (m_ExportParam.IsSaveInOneFile)
            {
                int count = m_Signals.Count;
                sw.WriteLine("Number of channels : {0}", count);
                sw.Write("Measurement time[hh:mm:ss];");
                for (int i = 0; i < count; ++i)
                {
                    sw.Write("Write {0} [{1}];", i, m_Signals[i].GetUnit());
                }
                sw.WriteLine("");
            }
            else
            {
                sw.WriteLine("Number of channels : 1");
                sw.WriteLine("Measurement time[hh:mm:ss];Write 0 [{0}];", signal.GetUnit());
            }
            return sw;
        }

        /// <summary>
        /// 初使化文件流
        /// </summary>
        /// <param name="fn"></param>
        /// <returns></returns>
        protected StreamWriter InitStreamWriter(string fn)
        {
            // Opens the output with UTF-8 when channel numbers are saved and with the system
            // default encoding otherwise; the file is overwritten, not appended.
            StreamWriter sw = null;
            if (m_ExportParam.IsSaveChannelNumber)
            {
                sw = new StreamWriter(fn, false, System.Text.Encoding.UTF8);
            }
            else
            {
                sw = new StreamWriter(fn, false, System.Text.Encoding.Default);
            }
            return sw;
        }

        /// <summary>
        /// Flushes before closing so that buffered text reaches the file; a null writer is ignored.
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

        /// <summary>
        /// 写统计文本
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="isPeakVally"></param>
        /// <returns></returns>
        private StatPosition WriteStatText(StreamWriter sw, bool isPeakVally)
        {
            // For the single-signal layout, writes one label line for each enabled statistic and
            // returns the byte offset of each blank slot. With isPeakVally set, only the max and
            // min lines are written, matching WriteBackStatValue, which skips the other statistics
            // in that case.
            StatPosition sp = new StatPosition();
            if (m_ExportParam.IsSaveMaxValue)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(626));
                // The flush is needed before reading BaseStream.Position. The writer buffers text,
                // so without it the stream position would lag behind what has been written.
                sw.Flush();
                sp.PositionOfMaxValue = sw.BaseStream.Position;
                // Fifty spaces reserve room for the value written back later. A value longer than
                // 50 characters would run over the separator and the line break after it, and a
                // shorter one leaves trailing spaces.
                sw.WriteLine("{0,-50}" + m_Separator, ""); //最大值
            }
            if (m_ExportParam.IsSaveMinValue)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(625));
                sw.Flush();
                sp.PositionOfMinValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, ""); //最小值
            }
            if (m_ExportParam.IsSavePingJun && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4081));
                sw.Flush();
                sp.PositionOfPingJunValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, ""); //平均值
            }
            if (m_ExportParam.IsSaveBiaoZhun && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4082));
                sw.Flush();
                sp.PositionOfBiaoZhunValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, ""); //标准值
            }
            if (m_ExportParam.IsSaveJunFang && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(10404));
                sw.Flush();
                sp.PositionOfJunFangValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, ""); //均方值
            }
            if (m_ExportParam.IsSaveFengFeng && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4083));
                sw.Flush();
                sp.PositionOfFengFengValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, ""); //峰峰
            }
            if (m_ExportParam.IsSavePianDu && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4084));
                sw.Flush();
                sp.PositionOfPianDuValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, ""); //偏度
            }
            if (m_ExportParam.IsSaveFengDu && !isPeakVally)
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(4085));
                sw.Flush();
                sp.PositionOfFengDuValue = sw.BaseStream.Position;
                sw.WriteLine("{0,-50}" + m_Separator, ""); //峰度
            }
            
            return sp;
        }

        /// <summary>
        /// 创建统计文件头
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="fn"></param>
        /// <param name="signal"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="lstStatPosition"></param>
        protected void BuildStatText(StreamWriter sw, string fn, Signal signal, int nInstantIndex, StatPosition[] lstStatPosition)
        {
            // Writes a finished statistics table directly, without placeholders: optional date and
            // sample-rate lines, an optional header row, then one row per signal. The rows are
            // filled from lstStatPosition, which needs an entry at the same index for each signal
            // in m_Signals.
            DateTime startTime = DateTime.FromBinary(signal.GetStartSampleTime(nInstantIndex));
            bool isSaveTime = m_ExportParam.IsSaveTime;
            if (m_ExportParam.IsSaveSampleDate)
            {
                sw.WriteLine("{0}：{1}", MultiLanguage.GetText(4033), startTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (m_ExportParam.IsSaveSampleFreq)
            {
                sw.WriteLine("{0}：{1}Hz", MultiLanguage.GetText(4034), signal.GetSampleFreq());
            }
            // The header row is only written when channel numbers are saved. Its first cell
            // depends on the signal: a localized label for tunnel signals, the x unit in brackets
            // for block-based signals, a relative-time label, or an absolute label formatted with
            // the start time. It is an empty cell when time is not saved.
            if (m_ExportParam.IsSaveChannelNumber)
            {
                if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TUNNEL)
                {
                    sw.Write(m_Fmt, MultiLanguage.GetText(4038)); //通道号
                }
                else
                {
                    if (isSaveTime)
                    {
                        string fText = "";
                        if (signal.IsBlcokSerial()) fText = "[" + signal.GetXUnit() + "]";
                        else
                        {
                            if (m_ExportParam.IsRelativeTime)
                            {
                                fText = MultiLanguage.GetText(4037);
                            }
                            else
                            {
                                fText = string.Format(MultiLanguage.GetText(4039), startTime.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }
                        sw.Write(m_Fmt, fText);
                    }
                    else
                    {
                        sw.Write(m_Fmt, "");
                    }
                }
                // Unlike WriteStatText, the column labels here ignore peak and valley mode, so
                // every enabled statistic gets a column and a value in each row.
                if (m_ExportParam.IsSaveMaxValue) sw.Write(m_Fmt, MultiLanguage.GetText(626));
                if (m_ExportParam.IsSaveMinValue) sw.Write(m_Fmt, MultiLanguage.GetText(625));
                if (m_ExportParam.IsSavePingJun) sw.Write(m_Fmt, MultiLanguage.GetText(4081));
                if (m_ExportParam.IsSaveBiaoZhun) sw.Write(m_Fmt, MultiLanguage.GetText(4082));
                if (m_ExportParam.IsSaveJunFang) sw.Write(m_Fmt, MultiLanguage.GetText(10404));
                if (m_ExportParam.IsSaveFengFeng) sw.Write(m_Fmt, MultiLanguage.GetText(4083));
                if (m_ExportParam.IsSavePianDu) sw.Write(m_Fmt, MultiLanguage.GetText(4084));
                if (m_ExportParam.IsSaveFengDu) sw.Write(m_Fmt, MultiLanguage.GetText(4085));
                sw.WriteLine();
            }
            for (int i = 0; i < m_Signals.Count; ++i)
            {
                Signal signalTmp = m_Signals[i];
                StatPosition sp = lstStatPosition[i];
                // The rounding precision is fetched for each signal row and applied to every
                // statistic in it; max and min use only the Y part of their points.
                int digit = GetDigitalCount();
                sw.Write(m_Fmt, signalTmp.GetName());

                if (m_ExportParam.IsSaveMaxValue) sw.Write(m_Fmt, ExtFun.Round(sp.MaxValue.Y, digit));
                if (m_ExportParam.IsSaveMinValue) sw.Write(m_Fmt, ExtFun.Round(sp.MinValue.Y, digit));
                if (m_ExportParam.IsSavePingJun) sw.Write(m_Fmt, ExtFun.Round(sp.PingJunValue, digit));
                if (m_ExportParam.IsSaveBiaoZhun) sw.Write(m_Fmt, ExtFun.Round(sp.BiaoZhunValue, digit));
                if (m_ExportParam.IsSaveJunFang) sw.Write(m_Fmt, ExtFun.Round(sp.JunFangValue, digit));
                if (m_ExportParam.IsSaveFengFeng) sw.Write(m_Fmt, ExtFun.Round(sp.FengFengValue, digit));
                if (m_ExportParam.IsSavePianDu) sw.Write(m_Fmt, ExtFun.Round(sp.PianDuValue, digit));
                if (m_ExportParam.IsSaveFengDu) sw.Write(m_Fmt, ExtFun.Round(sp.FengDuValue, digit));
                sw.WriteLine();
            }
        }

        /// <summary>
        /// 创建同一文件中统计文件头
        /// </summary>
        /// <param name="sw"></param>
        private StatPosition[] WriteListStatText(StreamWriter sw)
        {
            // Multi-signal version of WriteStatText. Each enabled statistic gets one line holding
            // its label and one blank slot per signal. The returned array holds, at each signal's
            // index, the offsets of that signal's slots.
            int count = m_Signals.Count;
            StatPosition[] sps = new StatPosition[count];
            for (int i = 0; i < count; ++i)
            {
                sps[i] = new StatPosition();
            }
            if (m_ExportParam.IsSaveMaxValue)
            {
                // When marks are saved in the vertical layout, each statistic line starts with an
                // extra empty cell before the label.
                if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                sw.Write(m_Fmt, MultiLanguage.GetText(626));
                for (int i = 0; i < count; ++i)
                {
                    // Flushing before each slot keeps the recorded offset equal to where that
                    // signal's blank slot begins in the stream.
                    sw.Flush();
                    StatPosition sp = sps[i];
                    sp.PositionOfMaxValue = sw.BaseStream.Position;
                    // Write, not WriteLine, keeps all the signal slots on the label's line; the
                    // line ends once, after the loop. For two signals the line reads label, slot,
                    // separator, slot, separator.
                    sw.Write("{0,-50}" + m_Separator, ""); //最大值
                }
                sw.WriteLine();
            }

            if (m_ExportParam.IsSaveMinValue)
            {
                if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                sw.Write(m_Fmt, MultiLanguage.GetText(625));
                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition sp = sps[i];
                    sp.PositionOfMinValue = sw.BaseStream.Position;
                    sw.Write("{0,-50}" + m_Separator, ""); //最小值
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSavePingJun)
            {
                if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                sw.Write(m_Fmt, MultiLanguage.GetText(4081));
                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition sp = sps[i];
                    sp.PositionOfPingJunValue = sw.BaseStream.Position;
                    sw.Write("{0,-50}" + m_Separator, ""); //平均值
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSaveBiaoZhun)
            {
                if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                sw.Write(m_Fmt, MultiLanguage.GetText(4082));
                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition sp = sps[i];
                    sp.PositionOfBiaoZhunValue = sw.BaseStream.Position;
                    sw.Write("{0,-50}" + m_Separator, ""); //标准值
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSaveJunFang)
            {
                if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                sw.Write(m_Fmt, MultiLanguage.GetText(10404));
                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition sp = sps[i];
                    sp.PositionOfJunFangValue = sw.BaseStream.Position;
                    sw.Write("{0,-50}" + m_Separator, ""); //均方值
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSaveFengFeng)
            {
                if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                sw.Write(m_Fmt, MultiLanguage.GetText(4083));
                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition sp = sps[i];
                    sp.PositionOfFengFengValue = sw.BaseStream.Position;
                    sw.Write("{0,-50}" + m_Separator, ""); //峰峰
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSavePianDu)
            {
                if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                sw.Write(m_Fmt, MultiLanguage.GetText(4084));
                for (int i = 0; i < count; ++i) 
                {
                    sw.Flush();
                    StatPosition sp = sps[i];
                    sp.PositionOfPianDuValue = sw.BaseStream.Position;
                    sw.Write("{0,-50}" + m_Separator, ""); //偏度
                }
                sw.WriteLine();
            }
            if (m_ExportParam.IsSaveFengDu)
            {
                if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
                {
                    sw.Write(m_Fmt, "");
                }
                sw.Write(m_Fmt, MultiLanguage.GetText(4085));
                for (int i = 0; i < count; ++i)
                {
                    sw.Flush();
                    StatPosition sp = sps[i];
                    sp.PositionOfFengDuValue = sw.BaseStream.Position;
                    sw.Write("{0,-50}" + m_Separator, ""); //峰度
                }
                sw.WriteLine();
            }
            return sps;
        }

        /// <summary>
        /// 回写统计值
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="signal"></param>
        /// <param name="statPosition"></param>
        /// <param name="isPeakVally"></param>
        protected void WriteBackStatValue(StreamWriter sw, Signal signal, StatPosition statPosition, bool isPeakVally)
        {
            // Fills the blank slots that WriteStatText or WriteListStatText reserved for one
            // signal. Nothing is written back for tunnel signals, and with isPeakVally only max
            // and min are filled, as in WriteStatText.
            if (sw == null) return;
            int digit = GetDigitalCount();
            if (signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TUNNEL) return;
            int timeType = CommonUtil.GetTimeType(m_ExportParam);
            int XDigit = Algorithm.Signal.GetXDigitalCount(signal);
            string fmt = CommonUtil.GetTimeFormatString(XDigit);
            long startTime = signal.GetStartSampleTime(0);
            if (m_ExportParam.IsSaveMaxValue)
            {
                // Each flush pushes pending text to its current place before the seek moves the
                // stream, so no buffered text lands in a slot. After the last statistic the stream
                // is left inside the slot area with the last value still buffered, so the position
                // must be moved back to the end before any later writes.
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfMaxValue, SeekOrigin.Begin);
                double x = statPosition.MaxValue.X;
                double y = statPosition.MaxValue.Y;
                // Max and min are written through GetMaxMinOutPutString using both the x and y of
                // the stored point, while the other statistics write only the rounded value.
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
                // The rounded value must fit in the 50-character slot; any slot spaces it does not
                // cover stay in the file.
                sw.Write("{0}", ExtFun.Round(statPosition.PingJunValue, digit));
            }
            if (m_ExportParam.IsSaveBiaoZhun && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfBiaoZhunValue, SeekOrigin.Begin);
                sw.Write("{0}", ExtFun.Round(statPosition.BiaoZhunValue, digit));
            }
            if (m_ExportParam.IsSaveJunFang && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfJunFangValue, SeekOrigin.Begin);
                sw.Write("{0}", ExtFun.Round(statPosition.JunFangValue, digit));
            }
            if (m_ExportParam.IsSaveFengFeng && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfFengFengValue, SeekOrigin.Begin);
                sw.Write("{0}", ExtFun.Round(statPosition.FengFengValue, digit));
            }
            if (m_ExportParam.IsSavePianDu && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfPianDuValue, SeekOrigin.Begin);
                sw.Write("{0}", ExtFun.Round(statPosition.PianDuValue, digit));
            }
            if (m_ExportParam.IsSaveFengDu && !isPeakVally)
            {
                sw.Flush();
                sw.BaseStream.Seek(statPosition.PositionOfFengDuValue, SeekOrigin.Begin);
                sw.Write("{0}", ExtFun.Round(statPosition.FengDuValue, digit));
            }
        }

        /// <summary>
        /// 写数据
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="data"></param>
        /// <param name="xData"></param>
        /// <param name="dataAve"></param>
        /// <param name="dataCount"></param>
        /// <param name="signalCount"></param>
        /// <param name="signal"></param>
        /// <param name="sns"></param>
        protected void WriteData2File(StreamWriter sw, double[] data, double[] xData, double[] dataAve,
            long dataCount, int signalCount, Signal signal, string[] sns = null)
        {
            // A null writer means nothing is written. The data array holds the signals one after
            // another, dataCount values each, so sample i of signal j is at i + dataCount * j.
            if (sw == null) return;

            // The horizontal layout puts samples along a row and signals down the file; the
            // vertical layout puts one sample on each line.
            if (m_ExportParam.m_IsHorizionExport)
            { //横向导出
                SaveHorizionData(sw, data, xData, dataAve, dataCount, signalCount, signal, sns);
            }
            else
            {
                SaveVerticalData(sw, data, xData, dataAve, dataCount, signalCount, signal, sns);
            }
        }

        /// <summary>
        /// 横向输出
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="data"></param>
        /// <param name="xData"></param>
        /// <param name="dataAve"></param>
        /// <param name="dataCount"></param>
        protected void SaveHorizionData(StreamWriter sw, double[] data, double[] xData, double[] dataAve, long dataCount,
            int signalCount, Signal signal, string[] sns = null)
        {
            // Writes the horizontal layout: an optional mark row, then, for most signal types, an
            // x row followed by one row per signal. With dataCount 4, the row for signal 2 reads
            // data[8] to data[11].
            int digit = GetDigitalCount();
            int XDigit = Algorithm.Signal.GetXDigitalCount(signal);
            int signalType = signal.GetSignalType();
            long startTime = signal.GetStartSampleTime(0);
            bool isSaveTime = m_ExportParam.IsSaveTime;
            int timeType = CommonUtil.GetTimeType(m_ExportParam);

            // The mark row has one cell per x value. An event matches when its stored position
            // equals x times the sample rate, so at 1000 Hz an x of 0.5 matches an event at
            // position 500. Events without text get a default text, and x values with no event get
            // a blank cell.
            if (m_ExportParam.m_IsSaveMark) //输出标注
            {
                sw.Write(m_Fmt, MultiLanguage.GetText(1916));
                List<SampleEvent> sampleEvents = new List<SampleEvent>();
                // Without a project the event list stays empty and the row is all blanks.
                if (m_Project != null)
                {
                    sampleEvents = m_Project.GetActiveIRun().GetEventCollect().GetSampleEvent();
                }

                for (int i = 0; i < dataCount; ++i)
                {
                    double tmpX = xData[i];
                    double samplefreq = signal.GetSampleFreq();
                    SampleEvent sampleEvent = sampleEvents.Find(F => Algorithm.SignalAttri.IsValueEqual(F.m_nEventPos, tmpX * samplefreq));
                    if (sampleEvent != null)
                    { //在样本事件集合里查找到对应的时间点
                        string text = string.IsNullOrEmpty(sampleEvent.m_strEvent) ? MultiLanguage.GetText(4116) : sampleEvent.m_strEvent;
                        sw.Write(m_Fmt, text);
                    }
                    else
                    {
                        sw.Write(m_Fmt, " ");
                    }
                }
                sw.WriteLine("");
            }

            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(signalType)) //倍频带信号导出
            { 
                sw.Write(m_Fmt, GetTimeHeader(signal, m_InstantIndex));
                for (int i = 0; i < dataCount; ++i)
                {
                    // X values within 0.1 of -10000 or -20000 are not printed as numbers. They are
                    // formatted by FormatOctaveString with the signal's WeightType, looked up
                    // first on the signal and then through m_DataQuery. If neither source returns
                    // a value, no cell is written for that x, so the later cells in the row shift
                    // left by one.
                    if (Math.Abs(xData[i] - (-10000d)) < 0.1
                        || Math.Abs(xData[i] - (-20000d)) < 0.1)
                    {
                        string key = "WeightType";
                        object o;
                        if (signal.GetParamValue(key, null, out o) || (m_DataQuery != null && m_DataQuery.GetParamValue(signalType, signal.GetSerialNumber(), key, out o)))
                            sw.Write(m_Fmt, Display.ViewDefine.FormatOctaveString(xData[i], (int)o));
                    }
                    else
                    {
                        sw.Write(m_Fmt, ExtFun.Round(xData[i], XDigit));
                    }
                }
                sw.WriteLine("");
                for (int j = 0; j < signalCount; ++j)
                {
                    // The signal name cell is only written when channel numbers are saved;
                    // otherwise each row has one cell fewer.
                    if (m_ExportParam.IsSaveChannelNumber) sw.Write(m_Fmt, GetSignalHeader(m_Signals[j]));
                    for (int i = 0; i < dataCount; ++i)
                    {
                        sw.Write(m_Fmt, ExtFun.Round(data[i + dataCount * j], digit));
                    }
                    sw.WriteLine("");
                }
                return;
            }
            switch (signalType)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_FFT:
                    sw.Write(m_Fmt, GetTimeHeader(signal, m_InstantIndex));
                    for (int i = 0; i < dataCount; ++i)
                    {
                        // FFT cells show the range from each x to the next, for example 0-10 and
                        // 10-20 for x values 0, 10 and 20, so xData needs at least dataCount + 1
                        // values.
                        sw.Write(m_Fmt, ExtFun.Round(xData[i], XDigit) + "-" + ExtFun.Round(xData[i + 1], XDigit));
                    }
                    sw.WriteLine("");
                    for (int j = 0; j < signalCount; ++j)
                    {
                        if (m_ExportParam.IsSaveChannelNumber) sw.Write(m_Fmt, GetSignalHeader(m_Signals[j]));
                        for (int i = 0; i < dataCount; ++i)
                        {
                            sw.Write(m_Fmt, ExtFun.Round(data[i + dataCount * j], digit));
                        }
                        sw.WriteLine("");
                    }
                    return;
                case SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE:
                    {//1/3倍频带，多行导出，用格式区分开
                        // Each band is one line with four cells: the name from sns[i] and three
                        // values stored together, so band 2 reads data[6], data[7] and data[8].
                        // sns needs dataCount names, and data needs three times dataCount values.
                        string f = "{0}" + m_Separator + "{1}" + m_Separator + "{2}" + m_Separator + "{3}" + m_Separator;
                        for (int i = 0; i < dataCount; ++i)
                        {
                            if (i == 0)
                            {
                                // The header cells come from one localized text split at commas
                                // and are written once, before the first band line.
                                string[] hs = MultiLanguage.GetText(2652).Split(',');
                                for (int j = 0; j < hs.Length; ++j)
                                {
                                    sw.Write(m_Fmt, hs[j].Trim());
                                }
                            }
                            // The line break comes before each band line, so it ends the header
                            // first, and the last band line has no line break after it.
                            sw.WriteLine();
                            sw.Write(f, sns[i], ExtFun.Round(data[(3 * i) + 0], digit), ExtFun.Round(data[(3 * i) + 1], digit), ExtFun.Round(data[(3 * i) + 2], digit));
                        }
                    }
                    return;
                default:
                    break;
            }
            // Block-based signals share the layout of an x row followed by signal rows. Other time
            // signals go to SaveAscData, which writes one line per sample even in horizontal mode.
            if (signal.IsBlcokSerial())
            {
                sw.Write(m_Fmt, GetTimeHeader(signal, m_InstantIndex));
                for (int i = 0; i < dataCount; ++i)
                {
                    sw.Write(m_Fmt, ExtFun.Round(xData[i], XDigit));
                }
                sw.WriteLine("");
                for (int j = 0; j < signalCount; ++j)
                {
                    if (m_ExportParam.IsSaveChannelNumber) sw.Write(m_Fmt, GetSignalHeader(m_Signals[j]));
                    for (int i = 0; i < dataCount; ++i)
                    {
                        sw.Write(m_Fmt, ExtFun.Round(data[i + dataCount * j], digit));
                    }
                    sw.WriteLine("");
                }
            }
            else
            {
                SaveAscData(sw, xData, data, dataAve, dataCount, signal, signalCount);
            }
            sns = null;
        }

        /// <summary>
        /// 纵向输出
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="data"></param>
        /// <param name="xData"></param>
        /// <param name="dataAve"></param>
        /// <param name="dataCount"></param>
        protected void SaveVerticalData(StreamWriter sw, double[] data, double[] xData, double[] dataAve,
            long dataCount, int signalCount, Signal signal, string[] sns = null)
        {
            // Writes the vertical layout: each line starts with the x value, or an FFT range or
            // octave label, followed by one value per signal for that sample. No mark row is
            // written in this layout.
            int digit = GetDigitalCount();
            int XDigit = Algorithm.Signal.GetXDigitalCount(signal);
            int signalType = signal.GetSignalType();
            long startTime = signal.GetStartSampleTime(0);
            bool isSaveTime = m_ExportParam.IsSaveTime;
            int timeType = CommonUtil.GetTimeType(m_ExportParam);
            // The same special x values as in SaveHorizionData are formatted with the weighting
            // type. When no weighting type is found, the x cell is left out and that line has one
            // cell fewer.
            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(signalType))
            {
                for (int i = 0; i < dataCount; ++i)
                {
                    if (Math.Abs(xData[i] - (-10000d)) < 0.1
                        || Math.Abs(xData[i] - (-20000d)) < 0.1)
                    {
                        string key = "WeightType";
                        object o;
                        if (signal.GetParamValue(key, null, out o) || (m_DataQuery != null && m_DataQuery.GetParamValue(signalType, signal.GetSerialNumber(), key, out o)))
                            sw.Write(m_Fmt, Display.ViewDefine.FormatOctaveString(xData[i], (int)o));
                    }
                    else
                    {
                        sw.Write(m_Fmt, ExtFun.Round(xData[i], XDigit));
                    }
                    for (int j = 0; j < signalCount; ++j)
                    {
                        sw.Write(m_Fmt, ExtFun.Round(data[i + dataCount * j], digit));
                    }
                    sw.WriteLine("");
                }
                return;
            }

            switch (signalType)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_FFT:
                    {
                        for (int i = 0; i < dataCount; ++i)
                        {
                            // As in the horizontal FFT header, each line's range uses xData[i +
                            // 1], so xData needs dataCount + 1 values.
                            sw.Write(m_Fmt, ExtFun.Round(xData[i], XDigit) + "-" + ExtFun.Round(xData[i + 1], XDigit));
                            for (int j = 0; j < signalCount; ++j)
                            {
                                sw.Write(m_Fmt, ExtFun.Round(data[i + dataCount * j], digit));
                            }
                            sw.WriteLine("");
                        }
                        break;
                    }
                case SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE:
                    {//1/3倍频带，多行导出，用格式区分开
                        // Same band layout as in SaveHorizionData: three values per band, the name
                        // from sns, and the header written once before the first band.
                        string f = "{0}" + m_Separator + "{1}" + m_Separator + "{2}" + m_Separator + "{3}" + m_Separator;
                        for (int i = 0; i < dataCount; ++i)
                        {
                            if (i == 0)
                            {
                                string[] hs = MultiLanguage.GetText(2652).Split(',');
                                for (int j = 0; j < hs.Length; ++j)
                                {
                                    sw.Write(m_Fmt, hs[j].Trim());
                                }
                            }
                            sw.WriteLine();
                            sw.Write(f, sns[i], ExtFun.Round(data[(3 * i) + 0], digit),
                                ExtFun.Round(data[(3 * i) + 1], digit), ExtFun.Round(data[(3 * i) + 2], digit));
                        }
                    }
                    break;
                default:
                    // Block-based signals print their x value as a rounded number; other signals
                    // go to SaveAscData, which writes a time-of-day column.
                    if (signal.IsBlcokSerial())
                    {
                        for (int i = 0; i < dataCount; ++i)
                        {
                            sw.Write(m_Fmt, ExtFun.Round(xData[i], XDigit));
                            for (int j = 0; j < signalCount; ++j)
                            {
                                sw.Write(m_Fmt, ExtFun.Round(data[i + dataCount * j], digit));
                            }
                            sw.WriteLine("");
                        }
                    }
                    else
                    {
                        SaveAscData(sw, xData, data, dataAve, dataCount, signal, signalCount);
                    }
                    break;
            }
            sns = null;
        }

        /// <summary>
        /// 保存Asc文件
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="xData"></param>
        /// <param name="data"></param>
        /// <param name="dataAve"></param>
        /// <param name="dataCount"></param>
        /// <param name="signal"></param>
        private void SaveAscData(StreamWriter sw, double[] xData, double[] data, double[] dataAve, long dataCount,
            Signal signal, int signalCount)
        {
            // Writes one line per sample: an optional time cell, one converted value per signal,
            // and an optional extra cell from dataAve.
            int digit = GetDigitalCount();
            int xDigit = Algorithm.Signal.GetXDigitalCount(signal);
            bool isSaveTime = m_ExportParam.IsSaveTime;
            // The time cell is the x value in seconds added to an empty DateTime and printed as a
            // time of day, so 3661.5 becomes 01:01:01.5000000. The date is not printed, so 90000
            // seconds shows as 01:00:00.
            string asc_fmt = "HH:mm:ss.fffffff";
            DateTime dt = new DateTime(0);
            // Only the first call after Save stores the block's first x, so m_LastTime keeps the
            // export's starting x across later blocks.
            if (m_IsFirst)
            {
                m_LastTime = xData[0];
                m_IsFirst = false;
            }
            double sampleFreq = signal.GetSampleFreq();
            for (int i = 0; i < dataCount; i++)
            {
                if (isSaveTime)
                {
                    sw.Write(m_Fmt, dt.AddSeconds(xData[i]).ToString(asc_fmt));
                }
                for (int j = 0; j < signalCount; j++)
                {
                    // Each value is converted by TransforData using the type and measure type of
                    // its own signal, read from m_Signals at the same index as the value's place
                    // in data.
                    string tmp = TransforData(m_Signals[j].GetSignalType(), m_Signals[j].GetMeasureType(), data[i + dataCount * j], digit);
                    sw.Write(m_Fmt, tmp);
                }
                // The dataAve cell uses the second format and is only written for samples within
                // dataAve's length, so a shorter or null dataAve leaves the later lines without
                // it.
                if (dataAve != null && dataAve.Length > i)
                {
                    sw.Write(m_Fmt2, ExtFun.Round(dataAve[i], digit));
                }
                sw.WriteLine("");
            }
        }

        /// <summary>
        /// 检查文件大小是否上限
        /// </summary>
        /// <returns></returns>
        protected bool CheckFileSizeLimit(ref StreamWriter sw)
        {
            return false;
        }

        /// <summary>
        /// 设置统计Max,Min值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="xData"></param>
        /// <param name="statPosition"></param>
        protected void SetMaxMin(double[] data, double[] xData, ref StatPosition statPosition, int[] indexes = null)
        {
            // Updates the running max and min held in statPosition with one block of values. The
            // first call, marked by IsInitMaxMin, seeds both from the block's first value, so
            // later blocks compare against real data rather than zero.
            if (statPosition == null) return;
            int pos = -1;
            double value = 0;
            if (!statPosition.IsInitMaxMin && data != null && data.Length > 0)
            {
                statPosition.MaxValue.Y = statPosition.MinValue.Y = data[0];
                // When indexes is given, data holds picked values and indexes maps each one to its
                // position in xData; otherwise data and xData share positions.
                statPosition.MaxValue.X = statPosition.MinValue.X = (indexes == null) ? xData[0] : xData[indexes[0]];
                statPosition.IsInitMaxMin = true;
            }

            // The max is also tracked when only the peak-to-peak statistic is enabled, and the min
            // below likewise.
            if (m_ExportParam.IsSaveMaxValue || m_ExportParam.IsSaveFengFeng)
            {
                pos = ExtFun.GetMax(data, out value);
                // Only a strictly larger value replaces the stored max, so on ties the earlier x
                // is kept, and a negative position from GetMax leaves the max unchanged. For data
                // 3, 7, -2 with indexes 10, 40, 90, the max becomes 7 at xData[40] and the min
                // becomes -2 at xData[90].
                if (pos > -1 && value > statPosition.MaxValue.Y)
                {
                    statPosition.MaxValue.Y = value;
                    if (indexes == null)
                    {
                        statPosition.MaxValue.X = xData[pos];
                    }
                    else
                    {
                        statPosition.MaxValue.X = xData[indexes[pos]];
                    }
                }
            }

            if (m_ExportParam.IsSaveMinValue || m_ExportParam.IsSaveFengFeng)
            {
                pos = ExtFun.GetMin(data, out value);
                if (pos > -1 && value < statPosition.MinValue.Y)
                {
                    statPosition.MinValue.Y = value;
                    if (indexes == null)
                    {
                        statPosition.MinValue.X = xData[pos];
                    }
                    else
                    {
                        statPosition.MinValue.X = xData[indexes[pos]];
                    }
                }
            }
        }

        /// <summary>
        /// 填补数据， 对于读到最大点未满足最大点数时
        /// (防止每组数据个数不一致， 导致导出时不能按照样点索引对齐)
        /// </summary>
        /// <param name="lstTempData"></param>
        /// <param name="readMaxCount"></param>
        /// <param name="lstReadRealCount"></param>
        /// <param name="lstData"></param>
        protected void FillData(List<double> lstTempData, long readMaxCount, List<long> lstReadRealCount,
            out double[] lstData)
        {
            // Turns channel data read back to back, each channel with its own length, into a
            // fixed-stride array of readMaxCount values per channel. Short channels are padded
            // with zeros so every channel starts at i * readMaxCount. Any empty or zero input
            // gives an empty array.
            lstData = new double[0];
            if (lstTempData == null || lstTempData.Count == 0 || readMaxCount == 0 || lstReadRealCount == null || lstReadRealCount.Count == 0)
                return;
            int signalCount = lstReadRealCount.Count;
            lstData = new double[readMaxCount * signalCount];
            double[] dataTemp = lstTempData.ToArray();
            for (int i = 0; i < signalCount; ++i)
            {
                double[] dt = new double[readMaxCount]; //某一路的数据
                long pos = 0;
                // A channel's start is the sum of the real counts of all channels before it. For
                // counts 3 and 2 with readMaxCount 3, the input a, b, c, d, e gives a, b, c, d, e,
                // 0, with channel 1 starting at index 3 in both arrays.
                if (i == 0)
                {
                    pos = 0;
                }
                else
                {
                    for (int j = 0; j < i; ++j)
                    {
                        pos += lstReadRealCount[j];
                    }
                }
                // Each real count must be no more than readMaxCount, and the counts must add up to
                // no more than the input length, or Array.Copy throws.
                Array.Copy(dataTemp, pos, dt, 0, lstReadRealCount[i]); //获取样点在总数据中的对应范围
                Array.Copy(dt, 0, lstData, i * readMaxCount, readMaxCount); //复制到总数据中
            }
        }

        /// <summary>
        ///  WritePVData2File
        /// </summary>
        protected void WritePVData2File(StreamWriter sw, double[] data, double[] xData, Signal signal, StatPosition statPosition, bool isPeak)
        {
            // Finds the peaks or valleys of one data block, folds them into statPosition, and
            // writes one line per point: an optional time cell and the rounded value.
            if (sw == null) return;
            // Time type 0 is used for relative time, and also when neither GPS nor computer time
            // is set; 1 is GPS time and 2 is computer time.
            int timeType = 0;
            if (!m_ExportParam.IsRelativeTime)
            {
                if (m_ExportParam.IsGPSTime)
                {
                    timeType = 1;
                }
                else if (m_ExportParam.IsComputerTime)
                {
                    timeType = 2;
                }
            }
            int lstFoundIndex = 0;
            int digit = GetDigitalCount();
            int XDigit = Algorithm.Signal.GetXDigitalCount(signal);
            bool overlap = false;

            int[] vIndexes = null;
            double[] vValues = null;
            bool isSaveTime = m_ExportParam.IsSaveTime;

            long startTime = signal.GetStartSampleTime(0);
            if (isPeak)
            {
                // The finder returns how many points it found, along with their values and
                // positions used to index xData; both arrays are read only up to that count.
                lstFoundIndex = m_fpv.FindPeak(data, out vValues, out vIndexes, ref overlap);
            }
            else
            {
                lstFoundIndex = m_fpv.FindVally(data, out vValues, out vIndexes, ref overlap);
            }

            int superIndex = 0;
            // When no point is found, nothing is written and statPosition is left unchanged.
            if (vIndexes != null && vIndexes.Length > 0 && lstFoundIndex > 0)
            {
                if (isPeak)
                {
                    // The positions in vIndexes let SetMaxMin record the x of each extreme from
                    // xData.
                    SetMaxMin(vValues, xData, ref statPosition, vIndexes);
                }
                else
                {
                    SetMaxMin(vValues, xData, ref statPosition, vIndexes);
                }
                string fmt = CommonUtil.GetTimeFormatString(XDigit);
                string asc_fmt = "HH:mm:ss.fffffff";
                DateTime dt = new DateTime(0);
                List<SUPERADD_SAMPLEPOS> superList = signal.GetSuperAddInfo();
                for (int i = 0; i < lstFoundIndex; i++)
                {
                    if (isSaveTime)
                    {
                        if (m_ExportParam.IsRelativeTime)
                        {
                            // Relative time is printed as a time of day from x seconds, as in
                            // SaveAscData. Absolute time comes from GetValueTime, using the
                            // signal's start time and super-add list, and is printed with the
                            // format for the x precision.
                            sw.Write(m_Fmt, dt.AddSeconds(xData[vIndexes[i]]).ToString(asc_fmt));
                        }
                        else
                        {
                            sw.Write(m_Fmt, signal.GetValueTime(superList, startTime, xData[vIndexes[i]], timeType, out superIndex, 0L).ToString(fmt));
                        }
                    }
                    // WriteLine with the second format ends the line after the value.
                    sw.WriteLine(m_Fmt2, ExtFun.Round(vValues[i], digit));
                }
            }
            vIndexes = null;
            vValues = null;
        }
    }
}
