/*
 * Base for the UFF exports. Save copies the file settings from the DataExport, loads the
 * parameters through InitParams, creates the PickData reader, works out a sample count for the
 * progress bar and calls the virtual SaveData, which the subclasses replace. OutputData writes one
 * signal into a UFF58 file in chunks of at most MAX_EXPORT_COUNT values, with optional peak and
 * valley files. GetNewUff builds each UFF58 writer with its axis and node details. The noData list
 * that OutputData fills gets one entry for each channel that read nothing, and callers compare its
 * size with the channel count.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ObdeVio;
using ExtFun = ObdeVio.ExtFun;

using Algorithm;
using ExportDataPlugin;
using ViewControl;
using ExportDatas.Source.DataExport;
using ExportDatas.Source.PickData;

namespace ExportDatas
{
    /// <summary>
    /// UFF文件的导出(UFF文件名最多为30个，因此需要设置文件格式，是否带日期等)
    /// </summary>
    internal class UFFSave : Save
    {
        
        /// <summary>
        /// Set to true again at the start of every Save.
        /// </summary>
        protected bool m_IsFirst = true;

        /// <summary>
        /// A single finder is shared by the peak and valley searches of every chunk.
        /// </summary>
        protected FindPeakVally m_fpv = new FindPeakVally();

        //UFF文件dataCount最大值为6291456
        private long MAX_EXPORT_COUNT = 6291456;

        public UFFSave()
        {
        }

        public int Save(DataExport dataExport, StrList fns = null)
        {
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;

            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam, dataExport.m_BaseControl, dataExport.m_Signals);

            m_PickData = new PickData(dataExport.m_ExportParam);

            // An empty channel list returns 2 before any file is made. This also keeps the
            // overrides, which divide 100 by m_SignalCount, from dividing by zero.
            if (m_Signals.Count <= 0)
            {
                return 2;
            }

            long dataCount = 0;
            // The count comes from the first signal only. A block signal uses its screen size, and
            // other signals use the rounded-up rate times span plus one, for example 1000 Hz over
            // 0 to 1.5 s gives 1501.
            if (m_Signals[0].IsBlcokSerial())
            {
                dataCount = m_Signals[0].GetMaxScreenSize();
            }
            else
            {
                dataCount = (long)Math.Ceiling((m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime))) + 1;
            }
            // The bar starts only for large exports, for example 4 channels of 200000 samples make
            // 800000, which is over 500000.
            if ((m_SignalCount * dataCount) > 500000)
            {
                ProgressBarUtil.StartProcessBar();
            }
            m_IsFirst = true;

            return SaveData(dataCount, fns);
        }

        /// <summary>
        /// m_DataQuery is set only when the control implements ISignalInfoQuery, and ChatShortName
        /// only when the control isn't null. Otherwise both keep their earlier values.
        /// </summary>
        protected void InitParams(
            ExportParam exportParam,
            ExportUserSelTmpParam exportUserSelTmpParam,
            CommonControl baseControl,
            List<Signal> signals
            )
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;
            m_SignalCount = m_Signals.Count;

            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            m_InstantIndex = m_UseSelParam.m_nInstantIndex;

            if (baseControl is ISignalInfoQuery)
            {
                m_DataQuery = baseControl as ISignalInfoQuery;
            }

            if (baseControl != null)
            {
                m_ChatShortName = baseControl.ChatShortName;
            }
        }

        /// <summary>
        /// Returns -1 unless a subclass replaces it.
        /// </summary>
        protected virtual int SaveData(long dataCount, StrList fns = null)
        {
            return -1;
        }

        protected void OutputData(List<bool> noData, Signal F, bool isAppend)
        {
            float fSampleRate = F.GetSampleFreq();
            long dataStart = (long)(m_StartTime * fSampleRate);
            // The count for this signal includes both ends, for example 1000 Hz over 0 to 2 s
            // gives 2001. It is cut to a whole number instead of rounded up as in Save.
            long maxcount = (long)((m_EndTime * fSampleRate) - dataStart) + 1;

            //要分几次导出，该变量用于计算导出次数
            int outputTimes = (int)(maxcount / MAX_EXPORT_COUNT) + 1;

            //每次应该写的数据量
            long counts = 0;
            // Values read are added up over all chunks, and a total of zero marks the channel in
            // noData.
            long readCount = 0;


            //应该从哪里开始拾据记录数
            long nLastDataPos = (long)(F.GetSampleFreq() * m_StartTime);
            // In one-file mode every channel writes to m_FileName. Otherwise each channel gets its
            // own name with the "new" suffix.
            string fileName = m_ExportParam.IsSaveInOneFile ? m_FileName : GetFileNameBySignal(F, "new");
            UFF58 uff;
            // With IsChouDian the header count is the count divided by ChouDianCount plus one, for
            // example 2001 and 10 give 201.
            if (m_ExportParam.IsChouDian)
                uff = GetNewUff(fileName, F, (int)maxcount / m_ExportParam.ChouDianCount + 1);
            else
                uff = GetNewUff(fileName, F, (int)maxcount);
            // isAppend decides whether this header starts a new file or is added after the data
            // already written.
            uff.WriteDataHeader(isAppend);

            // Empty writers stand in until the flags below set up real peak or valley files.
            UFF58 uff_Peak = new UFF58();
            UFF58 uff_Vally = new UFF58();

            // Peak and valley files exist only in split mode, and each is always a new file.
            if (m_ExportParam.IsSaveTopValue && !m_ExportParam.IsSaveInOneFile)
            {
                uff_Peak = GetNewUff(GetFileNameBySignal(F, "_peak"), F, (int)maxcount);
                uff_Peak.WriteDataHeader(false);
            }

            if (m_ExportParam.IsSaveLowValue && !m_ExportParam.IsSaveInOneFile)
            {
                uff_Vally = GetNewUff(GetFileNameBySignal(F, "_vally"), F, (int)maxcount);
                uff_Vally.WriteDataHeader(false);
            }

            for (int i = 0; i < outputTimes; i++)
            {
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    break;
                }

                //每次拾数据量
                int nDataCount = 0;

                // Each chunk is capped at MAX_EXPORT_COUNT, for example 10000000 values give
                // 6291456 first and then 3708544.
                if (i == 0)
                {
                    if (maxcount > MAX_EXPORT_COUNT)
                    {
                        nDataCount = (int)MAX_EXPORT_COUNT;
                    }
                    else
                    {
                        nDataCount = (int)maxcount;
                    }
                }
                else
                {
                    if ((maxcount - counts) > MAX_EXPORT_COUNT)
                    {
                        nDataCount = (int)MAX_EXPORT_COUNT;
                    }
                    else
                    {
                        nDataCount = (int)(maxcount - counts);
                    }
                }
                double[] y;
                double[] x;
                // The position is passed by ref, so each chunk reads on from where the previous
                // one ended.
                long nGetData = PickData(F, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref nLastDataPos, nDataCount, out y, out x);
                readCount += nGetData;

                if (outputTimes == 0)
                {
                    break;
                }

                #region 数据格式化
                // Values are rounded in place, so the peak and valley searches below also work on
                // the rounded values.
                int nPrecise = GetDigitalCount();
                for (int j = 0; j < y.Length; j++)
                {
                    y[j] = ExtFun.Round(y[j], nPrecise);
                }
                #endregion
                uff.WriteData(y);

                if (m_ExportParam.IsSaveTopValue && !m_ExportParam.IsSaveInOneFile)
                {
                    double[] aPeakData;
                    int[] PosOfPeakData;
                    bool bIsHarmonicWave = false;
                    // Peaks are searched within this chunk only and written only when at least one
                    // is found.
                    nGetData = m_fpv.FindPeak(y, out aPeakData, out PosOfPeakData, ref bIsHarmonicWave);

                    if (nGetData > 0)
                        uff_Peak.WriteData(aPeakData);
                    aPeakData = null;
                    PosOfPeakData = null;
                }

                if (m_ExportParam.IsSaveLowValue && !m_ExportParam.IsSaveInOneFile)
                {
                    double[] aPeakData;
                    int[] PosOfPeakData;
                    bool bIsHarmonicWave = false;
                    nGetData = m_fpv.FindVally(y, out aPeakData, out PosOfPeakData, ref bIsHarmonicWave);

                    if (nGetData > 0)
                        uff_Vally.WriteData(aPeakData);
                    aPeakData = null;
                    PosOfPeakData = null;
                }
                // counts adds the requested size, not the size actually read. It is used to work
                // out the remainder.
                counts += nDataCount;
                // Progress is the share of finished chunks, for example 50 and then 100 for two
                // chunks.
                ProgressBarUtil.DisplayProcessBar((100 * (i + 1) / outputTimes), F.GetName());
            }

            uff.CloseStreamWriter();

            if (m_ExportParam.IsSaveTopValue && uff_Peak != null)
            {
                uff_Peak.CloseStreamWriter();
            }

            if (m_ExportParam.IsSaveLowValue && uff_Vally != null)
            {
                uff_Vally.CloseStreamWriter();
            }

            // At most one entry is added per channel, and only when nothing was read in any chunk.
            if (readCount == 0)
            {
                noData.Add(true);
            }
        }

        /// <summary>
        /// 获取UFF58导出对象
        /// </summary>
        /// <param name="fileName">导出文件名</param>
        /// <param name="signal">需要导出数据的信号</param>
        /// <param name="dataCount">需要导出数据数量</param>
        /// <returns>UFF58导出对象</returns>
        private UFF58 GetNewUff(string fileName,
            Signal signal,
            int dataCount
            )
        {
            // The function type and the ordinate data type are both derived from the signal type
            // through CommonUtil.
            int dataType = signal.GetSignalType();
            int functionType = CommonUtil.GetUFFunctionType(dataType);

            UFF58 uff = new UFF58();
            uff.init();

            uff.SetFileName(fileName, false);
            uff.SetFunctionType(functionType);

            string entity = signal.GetName();
            int nodeID = 0;
            int dir = 0;
            // The direction is always derived from node 0 and direction 0.
            dir = CommonUtil.GetUFFDirectionType(nodeID, dir);
            //通道号从1开始
            int dataSign = signal.GetMacChnID() + 1;
            // The node number is the channel id plus one, and the entity is the signal name.
            uff.SetResNodeInfo(dataSign, dir, entity);

            int mode = CommonUtil.GetUFFOrdinateDataType(dataType);
            uff.SetDataType(mode);
            uff.SetDataCount(dataCount);

            //增量
            float increment = 0f;
            // A block signal steps by rate divided by block size, for example 1000 / 1024 ≈ 0.977.
            // Other signals step by one sample period, for example 0.001 s at 1000 Hz.
            if (signal.IsBlcokSerial())
            {
                increment = signal.GetSampleFreq() / signal.GetAnalysisBlockSize();
            }
            else
            {
                increment = (float)(1 / signal.GetSampleFreq());
            }

            double minimum = 0;

            //最小值，与相对时间有关
            //若相对时间，都从1开始
            if (!m_ExportParam.IsRelativeTime)
            {
                // For absolute time a short read of about two samples is made at the start, and
                // the first X value it returns becomes the minimum. The second out argument holds
                // X data despite its name. With relative time the minimum stays 0.
                long dataStart = (long)(signal.GetSampleFreq() * m_StartTime);
                int nDataCount = (int)((m_StartTime + increment) * signal.GetSampleFreq() - dataStart) + 1;
                double[] yorg;
                double[] y;
                //数据拾取
                long nGetData = PickData(signal, m_InstantIndex, m_UseSelParam.m_dbYellowLine, ref dataStart, nDataCount, out yorg, out y);
                if (nGetData > 0)
                {
                    minimum = y[0];
                }
            }
            // Spacing is always 1 and the Z value is always 0.
            uff.SetDataInfo(1, increment, minimum, 0);

            //只有时域数据和统计数据才需要导出绝对时间或相对时间
            //横坐标类型
            int xDataType = 17;
            string xLabel = "NONE";
            // Time and stat signals get the relative or absolute time type and label, and every
            // other signal gets type 18 with its own label.
            if (signal.IsTimeSerial() || signal.IsStatSerial())
            {
                //横坐标-绝对时间(17)或相对时间(20)
                if (m_ExportParam.IsRelativeTime)
                {
                    xDataType = 20;
                    xLabel = MultiLanguage.GetText(4095);
                }
                else
                {
                    xDataType = 17;
                    xLabel = MultiLanguage.GetText(4096);
                }
            }
            else
            {
                xDataType = 18;
                xLabel = MultiLanguage.GetText(4097);
            }

            // Index 0 describes the abscissa, and its unit comes from the signal's X unit.
            uff.SetAxisDataType(xDataType, 0);
            uff.SetLabel(xLabel, 0);
            string xUnit = CommonUtil.GetUnit(signal.GetXUnit());
            uff.SetUnitsLabel(xUnit, 0);


            //纵坐标类型
            int yDataType = CommonUtil.GetUFFOrdinateDataType(dataType);
            // The ordinate uses the same type mapping as SetDataType above, labelled with the
            // signal name and unit.
            uff.SetAxisDataType(yDataType, 1);
            uff.SetLabel(signal.GetName(), 1);
            string yUnit = CommonUtil.GetUnit(signal.GetUnit());
            uff.SetUnitsLabel(yUnit, 1);

            //UFF文件默认第3、4字段数据为0、None，若不设置导出数据格式会出问题
            uff.SetAxisDataType(0, 2);
            uff.SetLabel("NONE", 2);
            uff.SetUnitsLabel("NONE", 2);
            uff.SetAxisDataType(0, 3);
            uff.SetLabel("NONE", 3);
            uff.SetUnitsLabel("NONE", 3);

            return uff;
        }
    }
}
