/*
 * Shared base of the exporters. It holds the export state (parameters, signal list, time range,
 * file-naming parts, output format strings) and the helpers the writers call. A typical writer
 * fills those fields, calls GetInfo to split the point range into readTimes chunks of perEachTime
 * points, and reads each chunk through PickData, passing the same ref start position each time so
 * every read continues where the previous one stopped. The other helpers format values, times,
 * headers and file names, compute statistics over a signal, and list the machine IDs to output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using ObdeVio;
using System.Runtime.InteropServices;
using Algorithm;
using ZaldeRia;
using ViewControl;
using Language = ObdeVio.MultiLanguage;
using ExportDatas.Source.PickData;
using ExportDatas.Source.ReadData;
using ExportDataPlugin;

namespace ExportDatas
{
    public class Save
    {
        /// <summary>
        /// GetInfo divides this budget by the signal count, so one chunk across all signals stays
        /// near this many values.
        /// </summary>
        protected const int DataCountEachTime = 1048576; //每次读取的向量个数为1024*1024

        #region DataMemeber
        protected Algorithm.IProject m_Project = null;
        protected ViewControl.CommonControl m_BaseControl = null;
        protected ISignalInfoQuery m_DataQuery;
        protected int m_SignalCount;
        protected double m_StartTime;
        protected double m_EndTime;
        protected int m_InstantIndex;

        protected ExportParam m_ExportParam;
        protected ExportUserSelTmpParam m_UseSelParam;
        protected List<Signal> m_Signals;
        protected Source.PickData.PickData m_PickData;

        protected string m_ChatShortName = "";

        protected string m_FileName = "";
        protected string m_FileExt = "";
        protected string m_FileDT = "";

        /// <summary>
        /// Tab-separated output by default: m_Fmt writes a value followed by the separator, and
        /// m_Fmt2 writes a value alone.
        /// </summary>
        protected string m_Fmt = "{0}\t";
        protected string m_Fmt2 = "{0}";
        protected string m_Separator = "\t";
        protected int m_FilterIndex = 1;
        #endregion

        public Save()
        {

        }

        #region common
        /// <summary>
        /// Example: 4 signals without IsChouDian gives perEachTime = 1048576 / 4 = 262144; with
        /// dataCount 600000, readTimes = 600000 / 262144 + 1 = 3, where the +1 chunk holds the
        /// remainder. Block-continuous signals keep readTimes 1 and perEachTime 1024.
        /// </summary>
        public void GetInfo(Signal s0, int signalCount, long dataCount, out int readTimes, out int perEachTime)
        {
            // 计算每次读取的信号点数
            readTimes = 1;
            perEachTime = 1024;

            // 连续不规整信号只能读一次数据
            if (!s0.IsBlcokSerial())
            {
                if (m_ExportParam.IsChouDian)
                {
                    // Integer division, then multiplying back by ChouDianCount, makes each chunk a
                    // whole number of ChouDianCount groups: for 4 signals and a count of 10,
                    // 1048576 / 40 = 26214, and × 10 = 262140.
                    perEachTime = DataCountEachTime / (signalCount * m_ExportParam.ChouDianCount) * m_ExportParam.ChouDianCount;
                }
                else
                {
                    perEachTime = DataCountEachTime / (signalCount);
                }

                readTimes = (int)(dataCount / perEachTime + 1);
            }
            else
            {
                if (s0.IsBlcokSerial())
                {
                    readTimes = 1;
                }
            }
        }
        /// <summary>
        /// Falls back to the localized SIGNAL text when the signal detail is null or empty.
        /// </summary>
        protected string GetDesc(Signal signal)
        {
            string desc = signal.GetSignalDetail();
            if (string.IsNullOrEmpty(desc))
            {
                desc = Language.GetText((int)TEXTID.SIGNAL);
            }
            return desc;
        }
        public string GetMaxMinOutPutString(Signal signal, double time, double val)
        {
            string str = "{0} [@{1}]";
            string strTime = "";
            int digitalCount = GetDigitalCount();
            int x = Signal.GetXDigitalCount(signal);
            string fmtStr = CommonUtil.GetTimeFormatString(x);
            #region Value
            if (m_ExportParam.IsSaveTime)
            {
                if (signal.IsBlcokSerial())
                {
                    double dtime = time.Round(x);
                    strTime = dtime.ToString();
                }
                else
                {
                    if (m_ExportParam.IsRelativeTime)
                    {
                        strTime = time.Round(x).ToString();
                    }
                    else
                    {
                        long bSTime = signal.GetStartSampleTime(0);

                        int dummy;
                        strTime = signal.GetValueTime(bSTime, time, CommonUtil.GetTimeType(m_ExportParam), out dummy).ToString(fmtStr);
                    }
                }
            }
            else
            {
                str = "{0} {1}";
            }
            #endregion Value
            return string.Format(str, val.Round(digitalCount), strTime);
        }
        /// <summary>
        /// A negative DigitalCount means no explicit setting, so values round to 3 decimals.
        /// </summary>
        protected int GetDigitalCount()
        {
            if (m_ExportParam.DigitalCount >= 0)
            {
                return m_ExportParam.DigitalCount;
            }
            return 3;
        }
        /// <summary>
        /// True as soon as any of the eight statistic flags is set.
        /// </summary>
        protected bool IsExistStatValueExport()
        {
            bool result = false;

            if (m_ExportParam.IsSaveMaxValue) result = true;
            if (m_ExportParam.IsSaveMinValue) result = true;
            if (m_ExportParam.IsSavePingJun) result = true;
            if (m_ExportParam.IsSaveBiaoZhun) result = true;
            if (m_ExportParam.IsSaveJunFang) result = true;
            if (m_ExportParam.IsSaveFengFeng) result = true;
            if (m_ExportParam.IsSavePianDu) result = true;
            if (m_ExportParam.IsSaveFengDu) result = true;
            return result;
        }
        /// <summary>
        /// Leaves statPosition untouched for non-time signals or a null statPosition. Peak-to-peak
        /// is read straight from the max and min already in statPosition. The mean is a
        /// count-weighted average over kvs, where each Key is a count and each Value is a value.
        /// Further statistics need extra passes over the raw data through PickData: one for the
        /// standard deviation and root mean square, and another for skewness and kurtosis. Each
        /// pass restarts from the selected begin time and walks the same readTimes chunks.
        /// </summary>
        protected void GetStatValue(ref StatPosition statPosition, Signal signal, KeyValueList kvs, int readTimes, long dataCount, int perEachTime)
        {
            if (!signal.IsTimeSerial() || statPosition == null)
            {
                return;
            }

            double pingJun = 0;//平均
            double biaoZhunCha = 0;//标准差
            double junFang = 0;//均方
            double fengfeng = 0;//峰峰
            double pianDu = 0.0;//偏度
            double fengDu = 0.0;//峰度

            //直接从状态块读取峰峰值
            fengfeng = statPosition.MaxValue.Y - statPosition.MinValue.Y;

            //平均值
            if (kvs != null && kvs.Count > 0 && dataCount != 0)
            {
                // Example: kvs {(2, 1.5), (3, 4.0)} gives sum 3 + 12 = 15 and totalCount 5, so the
                // mean is 3. A zero total is clamped to 1 to avoid dividing by zero.
                double sum = 0;
                long totalCount = 0;
                foreach (KeyValue kv in kvs)
                {
                    sum += kv.Key.ToDouble() * kv.Value.ToDouble();
                    totalCount += kv.Key.ToInt();
                }
                if (totalCount <= 0) totalCount = 1;
                pingJun = sum / totalCount;

                //求标准差 均方
                if (m_ExportParam.IsSaveBiaoZhun || m_ExportParam.IsSaveJunFang || m_ExportParam.IsSavePianDu || m_ExportParam.IsSaveFengDu)
                {
                    totalCount = 0;
                    double sub = 0;
                    double fangSum = 0;// Bug3689
                    // Start position in samples: begin time in seconds × sample rate, truncated.
                    // PickData advances it by ref after each chunk.
                    long startTime = (long)(signal.GetSampleFreq() * m_UseSelParam.m_dbBeginTime);
                    for (int i = 1; i <= readTimes; i++)
                    {
                        ProgressBarUtil.DisplayProcessBar((int)((double)(i - 1) / readTimes * 100), string.Format(Language.GetText((int)TEXTID.JISUANBIAOZHUNCHA), signal.GetName()));
                        int currDataCount;
                        if (i == readTimes)
                        {
                            // Every chunk but the last reads perEachTime points; the last reads
                            // the remainder dataCount % perEachTime.
                            currDataCount = (int)(dataCount % perEachTime);
                        }
                        else
                        {
                            currDataCount = perEachTime;
                        }
                        double[] pdata;
                        double[] pXData;
                        long realReadCount = PickData(signal, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, ref startTime, currDataCount, out pdata, out pXData);
                        // Empty reads add nothing to totalCount or to the sums.
                        if (realReadCount == 0 || pdata.Length == 0)
                        {
                            continue;
                        }

                        totalCount += realReadCount;

                        for (long j = 0; j < pdata.Length; j++)
                        {
                            sub += (pdata[j] - pingJun) * (pdata[j] - pingJun);
                        }

                        if (m_ExportParam.IsSaveJunFang)
                        {
                            for (long j = 0; j < pdata.Length; j++)
                            {
                                fangSum += pdata[j] * pdata[j];
                            }
                        }

                        //2012-9-21 退出时释放掉
                        pdata = null;
                        pXData = null;
                    }
                    // The standard deviation divides by n − 1 when there is more than one point.
                    // For example, the values 1 and 3 with mean 2 give sub = 2, so sqrt(2 / 1) ≈
                    // 1.414. JunFang is sqrt(fangSum / n), the root mean square; it stays 0 when
                    // IsSaveJunFang is off because fangSum is then never summed.
                    if (totalCount <= 0) totalCount = 1;
                    if (totalCount > 1)
                    {
                        biaoZhunCha = (float)Math.Sqrt(sub / (totalCount - 1));
                    }
                    else
                    {
                        biaoZhunCha = (float)Math.Sqrt(sub / totalCount);
                    }

                    //求均方
                    junFang = (float)Math.Sqrt(fangSum / totalCount);
                }

                #region 偏度、峰度
                if (m_ExportParam.IsSavePianDu || m_ExportParam.IsSaveFengDu)
                {
                    totalCount = 0;
                    double pian = 0.0;
                    double feng = 0.0;
                    double x = 0.0;
                    // A standard deviation near zero is replaced by 1, so x below becomes the
                    // plain deviation instead of a division by zero.
                    double tmpbiaoZhunCha = biaoZhunCha;//防止标准差为0

                    if (Math.Abs(biaoZhunCha) < 1e-10)
                    {
                        tmpbiaoZhunCha = 1;
                    }

                    // Restarts from the begin time, so this pass rereads the same range the
                    // deviation pass read.
                    long startTime = (long)(signal.GetSampleFreq() * m_UseSelParam.m_dbBeginTime);
                    for (int i = 1; i <= readTimes; i++)
                    {
                        ProgressBarUtil.DisplayProcessBar((int)((double)(i - 1) / readTimes * 100), string.Format(Language.GetText((int)TEXTID.JISUANPIANFENGDU), signal.GetName()));
                        int currDataCount;
                        if (i == readTimes)
                        {
                            currDataCount = (int)(dataCount % perEachTime);
                        }
                        else
                        {
                            currDataCount = perEachTime;
                        }
                        double[] pdata;
                        double[] pXData;
                        long realReadCount = PickData(signal, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, ref startTime, currDataCount, out pdata, out pXData);
                        if (realReadCount == 0 || pdata.Length == 0)
                        {
                            continue;
                        }

                        totalCount += realReadCount;


                        //求偏度
                        if (m_ExportParam.IsSavePianDu)
                        {
                            for (long j = 0; j < pdata.Length; j++)
                            {
                                x = (pdata[j] - pingJun) / tmpbiaoZhunCha;
                                pian += Math.Pow(x, 3);
                            }
                        }



                        //求峰度
                        if (m_ExportParam.IsSaveFengDu)
                        {
                            for (long j = 0; j < pdata.Length; j++)
                            {
                                x = (pdata[j] - pingJun) / tmpbiaoZhunCha;
                                feng += Math.Pow(x, 4);
                            }
                        }
                        //2012-9-21 退出时释放掉
                        pdata = null;
                        pXData = null;
                    }

                    // Skewness is the mean of cubed standardized values. Kurtosis is the mean of
                    // fourth powers, with 3 subtracted only when more than three points were read.
                    pianDu = (float)(pian / totalCount);
                    if (totalCount > 3)
                    {
                        fengDu = (float)(feng / totalCount - 3);
                    }
                    else
                    {
                        fengDu = (float)(feng / totalCount);
                    }
                }
                #endregion
            }

            // All results pass through float casts above, so they carry float precision even
            // though they are stored as double.
            statPosition.FengFengValue = fengfeng;
            statPosition.PingJunValue = pingJun;
            statPosition.BiaoZhunValue = biaoZhunCha;
            statPosition.JunFangValue = junFang;
            statPosition.FengFengValue = fengfeng;
            statPosition.PianDuValue = pianDu;
            statPosition.FengDuValue = fengDu;
        }
        /// <summary>
        /// Without IsGPSTime, or with GPS time but separate files, the list holds only the given
        /// signal's machine ID, or nothing when the signal is null. With IsGPSTime and
        /// IsSaveInOneFile, it holds the distinct machine IDs of all signals in first-seen order;
        /// for example, IDs 2, 5, 2 give [2, 5].
        /// </summary>
        protected List<int> GetAllOutputMachine(Signal signal)
        {
            List<int> lstMachine = new List<int>();
            if (!m_ExportParam.IsGPSTime)
            {
                if (signal != null)
                {
                    lstMachine.Add(signal.GetMachineID());
                }
                return lstMachine;
            }
            if (m_ExportParam.IsSaveInOneFile)
            {
                for (int i = 0; i < m_Signals.Count; i++)
                {
                    int machineId = m_Signals[i].GetMachineID();
                    bool found = false;
                    for (int j = 0; j < lstMachine.Count; j++)
                    {
                        if (lstMachine[j] == machineId)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        lstMachine.Add(machineId);
                    }
                }
            }
            else
            {
                if (signal != null)
                {
                    lstMachine.Add(signal.GetMachineID());
                }
            }

            return lstMachine;
        }
        #endregion

        #region Head
        /// <summary>
        /// Checks run in priority order: block-continuous signals get the X unit in brackets, then
        /// relative time, then horizontal export (start-time text with an empty time), then GPS
        /// time. Only the final case reads nInstantIndex, to print the absolute start time.
        /// </summary>
        protected string GetTimeHeader(Signal signal, int nInstantIndex)
        {
            string timeHeader = "";

            // 块连续
            if (signal.IsBlcokSerial())
            {
                // Example: an X unit of Hz gives the header "[Hz]".
                timeHeader = "[" + signal.GetXUnit() + "]";
            }
            else
            {
                // 相对时间
                if (m_ExportParam.IsRelativeTime)
                {
                    timeHeader = Language.GetText((int)TEXTID.RELATIVETIME);
                }
                else if (m_ExportParam.m_IsHorizionExport)
                {
                    timeHeader = string.Format(Language.GetText((int)TEXTID.STARTTIME), "");
                }
                else if (m_ExportParam.IsGPSTime)
                {
                    timeHeader = Language.GetText((int)TEXTID.GPSTIME);
                }
                else
                {
                    // 采样时间
                    DateTime startDateTime = DateTime.FromBinary(signal.GetStartSampleTime(nInstantIndex));
                    timeHeader = string.Format(Language.GetText((int)TEXTID.STARTTIME), startDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }
            return timeHeader;
        }
        protected string GetSignalHeader(Signal signal)
        {
            // Example: name "Ch1" with unit "V" gives "Ch1 [V]".
            return string.Format("{0} [{1}]", signal.GetName(), signal.GetUnit());
        }
        #endregion

        #region TransformData
        /// <summary>
        /// Time-type signals whose measure type is TIMEDIGITAL or TIMEANALOG are printed as a date
        /// to milliseconds, followed by a six-digit field. That field is the ticks within the
        /// millisecond (0–9999) × 100; for example, a remainder of 1234 ticks prints "123400". All
        /// other data is rounded to digitalCount.
        /// </summary>
        public string TransforData(int signalType, int measureType, double data, int digitalCount)
        {
            string val = "";
            if (signalType == SIGNAL_TYPE.SIGNAL_TYPE_TIME)
            {
                if (measureType == (int)DATATYPE.TIMEDIGITAL || measureType == (int)DATATYPE.TIMEANALOG)
                {
                    DateTime time = Signal.ConvertToValrolorTime(data);
                    val = time.ToString("yyyy-MM-dd HH:mm:ss.fff.") + (time.Ticks % TimeSpan.TicksPerMillisecond * 100).ToString("000000");
                    return val;
                }
            }
            val = data.Round(digitalCount).ToString();
            return val;
        }
        /// <summary>
        /// m_FileName acts as the folder here. The file is "&lt;signal
        /// name&gt;_&lt;m_FileDT&gt;&lt;suffix&gt;&lt;m_FileExt&gt;", with characters invalid in
        /// file names removed from the signal name first.
        /// </summary>
        protected virtual string GetFileNameBySignal(Signal signal, string suffix = "")
        {
            return Path.Combine(m_FileName, string.Format("{0}_{1}{2}{3}", CheckFilePath(signal.GetName()), m_FileDT, suffix, m_FileExt));
        }
        /// <summary>
        /// Replaces every character that Path.GetInvalidFileNameChars lists with an underscore; for
        /// example, "A/B" becomes "A_B" on Windows.
        /// </summary>
        public string CheckFilePath(string filename)
        {
            char[] chs = Path.GetInvalidFileNameChars();
            foreach (char ch in chs)
            {
                filename = filename.Replace(ch.ToString(), "_");
            }
            return filename;
        }

        #endregion

        #region CanInitParams
        /// <summary>
        /// Start and length are converted from seconds to samples by truncation. The signal then
        /// reports how many statistic points fall in that window for the given instant.
        /// </summary>
        protected void CalCanDataCount(Signal signal, out long dataCount, int instantIndex)
        {
            long startTime = (long)(signal.GetSampleFreq() * m_StartTime);
            long length = (long)(signal.GetSampleFreq() * (m_EndTime - m_StartTime));
            dataCount = signal.GetReadStatDataCount(instantIndex, startTime, length);
        }
        /// <summary>
        /// Reconfigures the shared m_PickData before every pick, so one reader serves any signal as
        /// long as each call passes its own position. With IsChouDian, Pick advances nStartPos
        /// itself. Otherwise m_StartPos keeps the old position for this read, and nStartPos is
        /// moved on by datacount for the caller's next chunk.
        /// </summary>
        protected long PickData(Signal signal, int nInstanceIndex, double nBlockPos, ref long nStartPos, long datacount, out double[] pYData, out double[] pXData)
        {
            m_PickData.SetSignal(signal);
            m_PickData.m_InstanceIndex = nInstanceIndex;
            m_PickData.m_Datacount = datacount;
            m_PickData.m_BlockPos = nBlockPos;
            m_PickData.m_StartPos = nStartPos;
            if (m_ExportParam.IsChouDian)
            {
                return m_PickData.Pick(m_ExportParam.ChouDianCount, m_ExportParam.IsOutPutChouDianAve, ref nStartPos, out pYData, out pXData);
            }

            nStartPos += datacount;
            return m_PickData.Pick(out pYData, out pXData);
        }

        /// <summary>
        /// True when the signal reports no-data gaps in the window starting at m_StartTime and
        /// spanning dataCount points; the gap positions themselves are discarded.
        /// </summary>
        protected bool IsTriggerXlsx(Signal signal, long dataCount)
        {
            long lStartTime = (long)(signal.GetSampleFreq() * m_StartTime);
            List<DATAPOS> posList;
            if (signal.GetNoDataInfo(lStartTime, dataCount, out posList))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
