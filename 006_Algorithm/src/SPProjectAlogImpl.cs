/*
 * Computes octave-band sound power results from measured sound pressure signals and writes them
 * into three data files. InitOutputFiles creates three file operators, InitOutputSignals appends
 * six output signals to the destination list (four sound power octave signals, one K1 signal and
 * one K2 signal), and CreateOrOpenFile binds the octave signals to files[0], K1 to files[1] and K2
 * to files[2], then writes or reads their headers. Execute reads the input channels by serial
 * number and derives average band levels, optional background-noise levels, K1 and K2 corrections,
 * a corrected level and the sound power, then writes each result through its signal. Execute
 * indexes files[0] to files[2] and finds its outputs by signal type, so the files and signals must
 * be prepared before it runs.
 */
using System;
namespace Algorithm
{
    /// <summary>
    /// 降噪工程运算实现类
    /// </summary>
    public class SPProjectAlogImpl : ISubAlgorithm
    {
        /// <summary>
        /// 文件数量（设备声功率谱数据、k1修正项数据、k2修正项数据）
        /// </summary>
        private const int FileCount = 1;
        #region 创建/打开文件
        /// <summary>
        /// 初始化输出文件
        /// </summary>
        /// <param name="fileName">输出文件名</param>
        /// <param name="files">文件列表</param>
        public void InitOutputFiles(string fileName, SPWGroupParameters parameters, ref SourceDataOperator[] files)
        {
            // One operator per output group: index 0 holds the octave results, 1 holds K1 and 2
            // holds K2. The same indices are used in FileSuffixSet, in CreateOrOpenFile and in
            // Execute.
            int count = 3;
            files = new SourceDataOperator[count];
            for (int i = 0; i < count; i++)
            {
                files[i] = new SourceDataOperator();
                // The head area holds the FileHeadInfo block, followed by the serialized signal
                // header, both written by SaveOctaveFileHeader starting at offset 0.
                files[i].SetFileHeadSize(4096);
            }
        }
        #endregion

        #region 计算相关
        /// <summary>
        /// 初始化输出信号
        /// </summary>
        /// <param name="source">输入信号列表</param>
        /// <param name="destination">输出信号列表</param>
        /// <param name="fileName">输出文件名</param>
        /// <param name="signalTypes">信号类型</param>
        public void InitOutputSignals(System.Collections.Generic.List<Signal> source, System.Collections.Generic.List<int> signalTypes,
            System.Collections.Generic.List<Signal> destination, string fileName, SPWGroupParameters parameters)
        {
            // These three types are the ones CreateSignal can build; any other type code makes
            // CreateSignal return null.
            signalTypes.Add(SignalConst.SIG_NAME_SOUNDPOWER_OCTAVE);
            signalTypes.Add(SignalConst.SIG_NAME_SOUNDPOWER_BAYAWP);
            signalTypes.Add(SignalConst.SIG_NAME_SOUNDPOWER_ENVIRONK2);

            // A single variable is reused for each new signal, and each one is added to
            // destination before the variable is reassigned.
            Signal signal = null;

            // 1.声功率组信号
            // 1.1.生成各声功率信号(另外处理LW信号)
            //1)辐射声功率（声强声功率法） LW
            signal = new SoundPowerOctSignal();
            (signal as SoundPowerOctSignal).SetSoundPowerOctaveDataType(SoundPowerOctDataType.RadiationSp);
            // Names come from SignalNameSet by position, so LW, Lp, LpAve, NosieAve, k1 and k2
            // must stay in the same order as the six signals built here.
            destination.Add(signal);
            signal.ChangeSignalName(SignalNameSet[0]);

            //2)声功率平均值 Lp
            signal = new SoundPowerOctSignal();
            (signal as SoundPowerOctSignal).SetSoundPowerOctaveDataType(SoundPowerOctDataType.AverageSp);
            destination.Add(signal);
            signal.ChangeSignalName(SignalNameSet[1]);

            //3)面平均声功率级 LpAve
            signal = new SoundPowerOctSignal();
            (signal as SoundPowerOctSignal).SetSoundPowerOctaveDataType(SoundPowerOctDataType.SurfaceSp);
            destination.Add(signal);
            signal.ChangeSignalName(SignalNameSet[2]);

            //4)背景噪声 Noise
            signal = new SoundPowerOctSignal();
            // m_IsInside is the inverse of the user's output flag, so it is true whenever
            // background noise output is switched off; Execute checks the same flag again before
            // it writes this signal.
            signal.GetAttri().m_IsInside = !parameters.IsOutPutBackgroundNoise;
            (signal as SoundPowerOctSignal).SetSoundPowerOctaveDataType(SoundPowerOctDataType.BackgroundNoise);
            destination.Add(signal);
            signal.ChangeSignalName(SignalNameSet[3]);

            //5)k1修正值
            signal = new SoundPowerBayawpSignal();
            // Set the same way as for the noise signal: m_IsInside is true when K1 output is not
            // requested.
            signal.GetAttri().m_IsInside = !parameters.IsOutPutK1;
            destination.Add(signal);
            signal.ChangeSignalName(SignalNameSet[4]);

            //6)k2修正值
            signal = new SoundPowerEnvironK2Signal();
            // m_IsInside is true when K2 output is not requested.
            signal.GetAttri().m_IsInside = !parameters.IsOutPutK2;
            destination.Add(signal);
            signal.ChangeSignalName(SignalNameSet[5]);
        }

        /// <summary>
        /// K1特殊值
        /// </summary>
        protected virtual float K1SpecialValue
        {
            // Passed as the third argument to AcousticsFunc.GetK1 when K1 is computed from
            // measured noise; a derived class can override it.
            get { return 1.3f; }
        }

        /// <summary>
        /// 对输入信号进行算法处理
        /// </summary>
        /// <param name="source">输入信号集合（传入的信号必须已经进行初始化）</param>
        /// <param name="destination">输出信号集合（传入的信号必须已经进行初始化）</param>
        /// <param name="files">输出文件集合</param>
        /// <param name="parameters">算法参数</param>
        /// <param name="sampleFreq">采样率</param>
        /// <param name="msg">进行算法过程中返回的消息</param>
        /// <returns></returns>
        public bool Execute(System.Collections.Generic.List<Signal> source, System.Collections.Generic.List<Signal> destination,
            SourceDataOperator[] files, SPWGroupParameters parameters, float sampleFreq, ref string msg)
        {
            #region 声功率级算法
            // 输入项目数量为0时，不做降噪处理
            if (parameters.InputItemsCount == 0)
            {
                // Nothing is read or written and msg is left unchanged; the caller only sees
                // false.
                return false;
            }
            //-----------------------参数准备---------------------------
            int minDataLen = int.MaxValue;  // 最小的数据长度
            // 声压数据读取
            string[] snStrs = parameters.SerialNumberSet.Split(';');
            // There is one slot per semicolon-separated serial number, so "A;B" gives two slots. A
            // serial number that matches no source signal leaves its slot null.
            float[][] slpData = new float[snStrs.Length][];
            for (int i = 0; i < snStrs.Length; i++)
            {
                string sn = snStrs[i];
                // The break means only the first source signal with a matching serial number is
                // used.
                foreach (Signal signal in source)
                {
                    if (signal.GetSerialNumber().Equals(sn))
                    {
                        long dataLength = signal.GetTotalDataCount();
                        float[] slpDataTmp = new float[dataLength];
                        float[] dummyData = null;
                        // Reads the channel's whole sample range from position 0; dummyData
                        // receives the second output buffer, which is not needed here.
                        signal.ReadSerialDataFromFile(0, 0, dataLength, ref slpDataTmp, ref dummyData, false);
                        slpData[i] = slpDataTmp;
                        // Tracks the shortest measured channel; for example, lengths 48000 and
                        // 44100 give 44100. If no serial number matched, it stays int.MaxValue.
                        minDataLen = minDataLen > slpDataTmp.Length ? slpDataTmp.Length : minDataLen;
                        break;
                    }
                }
            }
            // 背景噪声数据读取
            string[] noiseStrs = parameters.BackgroudNoiseSet.Split(';');
            // Same lookup for the background-noise serial numbers. These channels do not change
            // minDataLen, so the noise calculation below uses the length taken from the measured
            // channels.
            float[][] noiseData = new float[noiseStrs.Length][];
            for (int i = 0; i < noiseStrs.Length; i++)
            {
                string sn = noiseStrs[i];
                foreach (Signal signal in source)
                {
                    if (signal.GetSerialNumber().Equals(sn))
                    {
                        long dataLength = signal.GetTotalDataCount();
                        float[] noiseDataTmp = new float[dataLength];
                        float[] dummyData = null;
                        signal.ReadSerialDataFromFile(0, 0, dataLength, ref noiseDataTmp, ref dummyData, false);
                        noiseData[i] = noiseDataTmp;
                        break;
                    }
                }
            }
            // 确定测量表面面积
            double[] areaSet = SPWHelper.GetAreaSet(parameters);

            // octaveM holds the averaged band levels of the measurement, and octaveMk1Tmp holds
            // the background-noise band levels. octaveMk1Tmp stays null unless noise data is
            // applied or Noise30I fills it.
            double[] octaveM = null;
            double[] octaveMk1Tmp = null;
            double areaTotal = 0.0;
            double surface = 0.0;
            // Only assigned when K2 is computed from the room parameters; otherwise it keeps 0.
            double k2A = 0.0;
            // Read once, and the same setting decides whether the noise pass runs in both area
            // branches.
            bool isApplyNoiseData = parameters.IsApplyNoiseData;
            // With an area set, the overload that also takes areaSet is used; without one, the
            // overload without it is used. Both fill octaveM, surface and areaTotal.
            if (areaSet != null)
            {
                // 计算声功率
                AcousticsFunc.SPProjectEasyCalcLpAve(
                    slpData, parameters.InputItemsCount, minDataLen,
                    parameters.AnlysisBlockSize, sampleFreq, parameters.OctaveParameters.m_WindowParam.m_nWinType, parameters.OctaveParameters.m_AverageType,
                    parameters.OctaveParameters.m_Overlap, parameters.BasicSoundParameters.m_fltBaseSoundPress,
                    parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_WeightType,
                    parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex,
                    areaSet, out octaveM, out surface, out areaTotal);

                // The noise pass reuses InputItemsCount and minDataLen from the measurement, and
                // it overwrites surface and areaTotal, so after it those two values come from the
                // noise data.
                if (isApplyNoiseData)
                {
                    // 计算背景噪音
                    AcousticsFunc.SPProjectEasyCalcLpAve(
                        noiseData, parameters.InputItemsCount, minDataLen,
                        parameters.AnlysisBlockSize, sampleFreq, parameters.OctaveParameters.m_WindowParam.m_nWinType, parameters.OctaveParameters.m_AverageType,
                        parameters.OctaveParameters.m_Overlap, parameters.BasicSoundParameters.m_fltBaseSoundPress,
                        parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_WeightType,
                        parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex,
                        areaSet, out octaveMk1Tmp, out surface, out areaTotal);
                }
            }
            else
            {
                // 计算声功率
                AcousticsFunc.SPProjectEasyCalcLpAve(
                    slpData, parameters.InputItemsCount, minDataLen,
                    parameters.AnlysisBlockSize, sampleFreq, parameters.OctaveParameters.m_WindowParam.m_nWinType, parameters.OctaveParameters.m_AverageType,
                    parameters.OctaveParameters.m_Overlap, parameters.BasicSoundParameters.m_fltBaseSoundPress,
                    parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_WeightType,
                    parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex,
                    out octaveM, out surface, out areaTotal);

                // Same noise pass as above, but without per-area data.
                if (isApplyNoiseData)
                {
                    // 计算背景噪音
                    AcousticsFunc.SPProjectEasyCalcLpAve(
                        noiseData, parameters.InputItemsCount, minDataLen,
                        parameters.AnlysisBlockSize, sampleFreq, parameters.OctaveParameters.m_WindowParam.m_nWinType, parameters.OctaveParameters.m_AverageType,
                        parameters.OctaveParameters.m_Overlap, parameters.BasicSoundParameters.m_fltBaseSoundPress,
                        parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_WeightType,
                        parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex,
                        out octaveMk1Tmp, out surface, out areaTotal);
                }
            }

            // With no measured noise in Noise30I mode, every band gets the constant BgNosieValue.
            // For example, 8 bands with a value of 40 give eight entries of 40, which then feed
            // GetK1 and the background-noise output.
            if (octaveMk1Tmp == null && parameters.BackgroundNoiseMode == AcousticsConst.BgNoiseMode_E.Noise30I)
            {
                octaveMk1Tmp = new double[octaveM.Length];
                for (int i = 0; i < octaveMk1Tmp.Length; i++)
                {
                    octaveMk1Tmp[i] = parameters.BgNosieValue;
                }
            }

            double[] k1Value;
            // K1 is chosen per band in three ways: zeros when background noise is not applied, a
            // constant offset in OffsetK1Or0 mode, and otherwise a value computed by GetK1 from
            // the measured and noise levels.
            if (parameters.ApplyBackgroundNoise)
            {
                if (parameters.BackgroundNoiseMode == AcousticsConst.BgNoiseMode_E.OffsetK1Or0)
                {
                    // The array is sized from octaveM so that it matches the band count of the
                    // measurement result.
                    k1Value = new double[octaveM.Length];
                    for (int i = 0; i < k1Value.Length; i++)
                    {
                        k1Value[i] = parameters.BgNosieOffsetValue;
                    }
                }
                else
                {
                    k1Value = AcousticsFunc.GetK1(octaveM, octaveMk1Tmp, K1SpecialValue);
                }
            }
            else
            {
                // A new double array starts at all zeros, so no background correction is applied.
                k1Value = new double[octaveM.Length];
            }

            // This total area comes from the parameters through SPWHelper, not from the areaTotal
            // returned by the level calculation; it drives both K2 and the sound power step.
            double totalArea = SPWHelper.GetTotalArea(parameters);
            double k2 = 0.0;
            // K2 is a single value. It is 0 when environment correction is off,
            // EnvSoundOffsetValue in OffsetK2Or0 mode, and otherwise computed by GetK2 from
            // totalArea and the A value from GetAForK2.
            if (!parameters.ApplyEnvironmentSound)
            {
                k2 = 0.0;
            }
            else if (parameters.EnvironmentSoundMode == AcousticsConst.EvnSoundMode_E.OffsetK2Or0)
            {
                k2 = parameters.EnvSoundOffsetValue;
            }
            else
            {
                k2A = SPWHelper.GetAForK2(parameters);
                k2 = AcousticsFunc.GetK2(totalArea, k2A);
            }

            // Copies the scalar K2 into every band so it can be written out through the same
            // octave path as the other results.
            double[] k2Value = new double[octaveM.Length];
            for (int i = 0; i < k2Value.Length; i++)
            {
                k2Value[i] = k2;
            }

            //----------------------------------------
            double[] octaveSlp;
            double slpSurface = 0.0;
            double slpArea = 0.0;
            // Combines octaveM with the per-band K1 and the scalar K2 over the bands from low
            // index to high index, which gives octaveSlp; slpSurface and slpArea are passed by
            // reference and start at 0.
            AcousticsFunc.SPProjectEasyCalcLpSurface(octaveM, k1Value, k2,
                parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex, out octaveSlp, ref slpSurface, ref slpArea);

            // 计算声功率
            double[] octaveSP;
            double dbPalAreaTotal = 0.0;
            double dbPalArea = 0.0;
            // Derives the band sound power from the corrected levels and totalArea; the two dbPal
            // values are filled but not used after this call.
            AcousticsFunc.SPProjectEasyCalcSPower(octaveSlp, parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex, totalArea, out octaveSP, out dbPalAreaTotal, out dbPalArea);
            // One buffer sized to the number of center frequencies is shared by every output. Each
            // block refills it with GetOctaveYValue right before DealSoundPowerData writes it, so
            // that fill-then-write order must be kept.
            float[] typeData = new float[parameters.OctaveParameters.m_CenterFreqNum];

            // 辐射声功率
            SoundPowerOctSignal pSoundPower = GetSoundPowerOctSignal(destination, (int)SoundPowerOctDataType.RadiationSp);
            // Each octave output is written only if a signal with that data type exists in
            // destination.
            if (pSoundPower != null)
            {
                // Maps the band array onto the output frequency positions, starting at m_StartPos
                // for m_CenterFreqNum entries, according to the octave type.
                AcousticsConst.GetOctaveYValue(octaveSP, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, typeData);
                // All four octave outputs go to files[0], the file that CreateOrOpenFile binds to
                // every sound power octave signal.
                SPWHelper.DealSoundPowerData(pSoundPower, 0,
                    0, typeData, files[0], parameters);
            }
            // 声功率平均值
            SoundPowerOctSignal pLPAver = GetSoundPowerOctSignal(destination, (int)SoundPowerOctDataType.AverageSp);
            if (pLPAver != null)
            {
                // AverageSp receives octaveSlp, the levels after the K1 and K2 corrections.
                AcousticsConst.GetOctaveYValue(octaveSlp, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, typeData);
                SPWHelper.DealSoundPowerData(pLPAver, 0,
                    0, typeData, files[0], parameters);
            }
            // 面平局声压级
            SoundPowerOctSignal pSlpAver = GetSoundPowerOctSignal(destination, (int)SoundPowerOctDataType.SurfaceSp);
            if (pSlpAver != null)
            {
                // SurfaceSp receives octaveM, the measured average levels before correction.
                AcousticsConst.GetOctaveYValue(octaveM, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, typeData);
                SPWHelper.DealSoundPowerData(pSlpAver, 0,
                    0, typeData, files[0], parameters);
            }
            // 背景噪声
            if (parameters.IsOutPutBackgroundNoise && octaveMk1Tmp != null)
            {
                // Unlike the blocks above, the signal is not checked for null here; this relies on
                // InitOutputSignals having added the BackgroundNoise signal.
                SoundPowerOctSignal pNoiseAver = GetSoundPowerOctSignal(destination, (int)SoundPowerOctDataType.BackgroundNoise);
                AcousticsConst.GetOctaveYValue(octaveMk1Tmp, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, typeData);
                SPWHelper.DealSoundPowerData(pNoiseAver, 0,
                    0, typeData, files[0], parameters);
            }

            //K1修正值
            if (parameters.IsOutPutK1)
            {
                // K1 is written to files[1], the file that CreateOrOpenFile binds to the K1
                // signal.
                SoundPowerBayawpSignal pK1 = GetK1(destination);
                AcousticsConst.GetOctaveYValue(k1Value, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, typeData);
                SPWHelper.DealSoundPowerData(pK1, 0,
                    0, typeData, files[1], parameters);
            }
            //K2修正值
            if (parameters.IsOutPutK2)
            {
                // K2 is written to files[2] as the same value repeated in every band.
                SoundPowerEnvironK2Signal pK2 = GetK2(destination);
                AcousticsConst.GetOctaveYValue(k2Value, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, typeData);
                SPWHelper.DealSoundPowerData(pK2, 0,
                    0, typeData, files[2], parameters);
            }
            // Reached once every requested output has been written; msg is not set on this path.
            return true;
            #endregion
        }

        /// <summary>
        /// 获得声功率信号
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private SoundPowerOctSignal GetSoundPowerOctSignal(System.Collections.Generic.List<Signal> lstSignal, int dataType)
        {
            // Returns the first sound power octave signal whose data type equals dataType, or null
            // if there is none.
            SoundPowerOctSignal signal = null;
            System.Collections.Generic.List<SoundPowerOctSignal> lstSPSignal = GetAllSoundPowerOctSignal(lstSignal);
            foreach (SoundPowerOctSignal item in lstSPSignal)
            {
                // The stored data type is compared as an int, so callers cast the
                // SoundPowerOctDataType value.
                if (item.GetSoundPowerOctaveDataType() == dataType)
                {
                    signal = item;
                    break;
                }
            }
            return signal;
        }

        /// <summary>
        /// 获取全部的声功率信号
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <returns></returns>
        private System.Collections.Generic.List<SoundPowerOctSignal> GetAllSoundPowerOctSignal(System.Collections.Generic.List<Signal> lstSignal)
        {
            System.Collections.Generic.List<SoundPowerOctSignal> lstSPSignal = new System.Collections.Generic.List<SoundPowerOctSignal>();
            foreach (Signal item in lstSignal)
            {
                // Filters on the signal type code before the as-cast, so the cast only runs on
                // signals registered as sound power octave signals.
                if (item.GetSignalType() == SignalConst.SIG_NAME_SOUNDPOWER_OCTAVE)
                {
                    lstSPSignal.Add(item as SoundPowerOctSignal);
                }
            }
            return lstSPSignal;
        }

        /// <summary>
        /// 获取K1
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <returns></returns>
        private SoundPowerBayawpSignal GetK1(System.Collections.Generic.List<Signal> lstSignal)
        {
            // Returns the first K1-type signal in the list, or null if there is none;
            // CreateOrOpenFile and Execute both use it.
            SoundPowerBayawpSignal signal = null;
            foreach (Signal item in lstSignal)
            {
                if (item.GetSignalType() == SignalConst.SIG_NAME_SOUNDPOWER_BAYAWP)
                {
                    signal = item as SoundPowerBayawpSignal;
                    break;
                }
            }
            return signal;
        }

        /// <summary>
        /// 获取K2
        /// </summary>
        /// <param name="lstSignal"></param>
        /// <returns></returns>
        private SoundPowerEnvironK2Signal GetK2(System.Collections.Generic.List<Signal> lstSignal)
        {
            // Returns the first K2-type signal in the list, or null if there is none.
            SoundPowerEnvironK2Signal signal = null;
            foreach (Signal item in lstSignal)
            {
                if (item.GetSignalType() == SignalConst.SIG_NAME_SOUNDPOWER_ENVIRONK2)
                {
                    signal = item as SoundPowerEnvironK2Signal;
                    break;
                }
            }
            return signal;
        }
        #endregion

        #region 创建/打开文件
        /// <summary>
        /// 判断文件是否是正确的文件
        /// </summary>
        /// <param name="source">输入信号集合（传入的信号必须已经进行初始化）</param>
        /// <param name="destination">输出信号集合（传入的信号必须已经进行初始化）</param>
        /// <param name="filsStrTemp">输出文件集合</param>
        /// <param name="parameters">算法参数</param>
        /// <returns></returns>
        public void CreateOrOpenFile(string strDir, bool bCreate, SPWGroupParameters parameters, string fileName,
            System.Collections.Generic.List<Signal> destination, SourceDataOperator[] files, CDataCollect dataCollect,
            int instantBlockSize, float sampleFreq)
        {
            // 获取所有声功率信号
            System.Collections.Generic.List<SoundPowerOctSignal> lstSPSignal = GetAllSoundPowerOctSignal(destination);
            // 构建声功率文件头
            if(lstSPSignal.Count > 0)
            {
                // Every octave signal shares this single file operator, but the header is created
                // from, or read into, only the first signal in the list.
                SourceDataOperator fileTemp = files[0];
                foreach (SoundPowerOctSignal item in lstSPSignal)
                {
                    item.SetDataOperator(fileTemp);
                }

                // A share count of 7 is passed for the octave file; the K1 and K2 files use the
                // default of 1.
                CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName, FileSuffixSet[0], lstSPSignal[0],
                        fileTemp, dataCollect, instantBlockSize, sampleFreq, 7);
            }

            // 构建k1数据文件
            SoundPowerBayawpSignal k1 = GetK1(destination);
            // When destination holds no K1 signal, files[1] is never configured or opened.
            if(k1 != null)
            {
                SourceDataOperator fileTemp = files[1];
                k1.SetDataOperator(fileTemp);
                CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName, FileSuffixSet[1], k1,
                        fileTemp, dataCollect, instantBlockSize, sampleFreq);
            }
            // 构建k2数据文件
            SoundPowerEnvironK2Signal k2 = GetK2(destination);
            // When destination holds no K2 signal, files[2] is never configured or opened.
            if(k2 != null)
            {
                SourceDataOperator fileTemp = files[2];
                k2.SetDataOperator(fileTemp);
                CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName, FileSuffixSet[2], k2,
                        fileTemp, dataCollect, instantBlockSize, sampleFreq);
            }
        }
        /// <summary>
        /// 构建倍频程信号的文件
        /// </summary>
        /// <param name="bCreate">是否创建</param>
        /// <param name="fileName">文件名</param>
        /// <param name="destination">信号</param>
        /// <param name="oDataOperator">文件读写器</param>
        /// <param name="oDataCollect">数据采集器</param>
        /// <param name="nInstantBlockSize">块大小</param>
        /// <param name="fSampleFreq">采样频率</param>
        private void CreateOrOpenOctaveFile(string strDir, bool bCreate, SPWGroupParameters parameters, string fileName, string fileSuffix, Signal destination, 
            SourceDataOperator file, CDataCollect dataCollect, int instantBlockSize, float sampleFreq, int shareCount = 1)
        {
            // Four bytes per center frequency, one float per band, which matches the float buffer
            // Execute writes. For example, 31 bands give 124 bytes.
            int typeDataSize = 4 * parameters.OctaveParameters.m_CenterFreqNum;

            // Parameters are set before OpenFile, so the file is opened with its block size,
            // sample rate and share count already in place.
            file.SetParam(dataCollect, typeDataSize, instantBlockSize, sampleFreq, shareCount, 0);
            file.OpenFile(strDir, fileName, fileSuffix, bCreate, false, true);
            // Creating a file writes a fresh header from the signal; opening an existing file
            // reads the stored header back into the signal.
            if (bCreate)
            {
                SaveOctaveFileHeader(0, destination, file);
            }
            else
            {
                ReadOctaveFileHeader(destination, file);
            }
        }

        /// <summary>
        /// 保存Octave文件的文件头
        /// </summary>
        /// <param name="bCorectSaveFlag"></param>
        /// <param name="_Signal"></param>
        /// <param name="_File"></param>
        private void SaveOctaveFileHeader(int bCorectSaveFlag, Signal _Signal, SourceDataOperator _File)
        {
            byte[] bSrc, bHead;
            FileHeadInfo oFileHeadInfo = new FileHeadInfo();

            // Records one signal header and its marshalled struct size; the flag argument is
            // always 0 from CreateOrOpenOctaveFile.
            oFileHeadInfo.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(_Signal.GetHeaderType()),
                                                bCorectSaveFlag);
            bSrc = ObjectBytesMutualConvert.ObjectToBytes(oFileHeadInfo);
            // FileHeadInfo goes at offset 0 and the signal header follows directly after it, which
            // is the layout ReadOctaveFileHeader expects.
            _File.WriteHeadData(0, bSrc, 0, bSrc.Length);

            bHead = ObjectBytesMutualConvert.ObjectToBytes(_Signal.GetHeader());
            _File.WriteHeadData(bSrc.Length, bHead, 0, bHead.Length);
        }

        /// <summary>
        /// 读取Octave文件的文件头
        /// </summary>
        /// <param name="_Signal"></param>
        /// <param name="_File"></param>
        private void ReadOctaveFileHeader(Signal signal, SourceDataOperator file)
        {
            // Signals that are null or do not store data keep their current header and nothing is
            // read.
            if (signal == null || signal.IsStoreData() == false)
            {
                return;
            }

            int nReadSize;
            byte[] bHead;
            byte[] bSignalHead;
            FileHeadInfo oFileHeadInfo = new FileHeadInfo();

            // Reads exactly one marshalled FileHeadInfo; a short read returns silently and leaves
            // the signal header unchanged.
            int nLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            bHead = new byte[nLength];

            nReadSize = file.ReadHeadData(bHead, 0, bHead.Length);
            if (nReadSize != nLength)
            {
                return;
            }

            oFileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bHead, 0, bHead.Length, oFileHeadInfo.GetType()) as FileHeadInfo;
            // The signal header is replaced only when the head info deserializes and its flag
            // check passes.
            if (oFileHeadInfo != null && oFileHeadInfo.IsFlagCorrect())
            {
                bSignalHead = new byte[oFileHeadInfo.GetSignalHeaderSize()];
                // The signal header is read from the offset reported by the head info, which
                // matches the position where SaveOctaveFileHeader placed it.
                nReadSize = file.ReadHeadData(bSignalHead, oFileHeadInfo.GetHeadInfoSize(), bSignalHead.Length);
                if (nReadSize != bSignalHead.Length)
                {
                    return;
                }

                // Deserialized using the signal's own header type, then assigned back to the
                // signal.
                SignalHeader oSigHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bSignalHead, 0, bSignalHead.Length, signal.GetHeaderType());
                signal.SetHeader(oSigHeader);
            }
        }
        #endregion

        /// <summary>
        /// 生成默认CMDT信号的属性和头数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="parameters"></param>
        public void InitAttriAndHeader(Signal signal, SPWGroupParameters parameters)
        {
            // Only OctaveSignal instances receive the algorithm parameters and a rebuilt header;
            // any other signal just has its type name printed to the console.
            if (signal is OctaveSignal)
            {
                OctaveSignal signalTemp = signal as OctaveSignal;
                OctaveAttri signalAttri = signalTemp.GetOctaveAttri();
                // The attributes are set first because UpdateHeader below builds the header from
                // them.
                signalAttri.m_AlgParam = parameters.OctaveParameters.Clone();

                OctaveHeader signalHeader = signalTemp.GetOctaveHeader();
                signalHeader.UpdateHeader(signalAttri);
            }
            else
            {
                System.Console.WriteLine(signal.GetType().ToString());
            }
        }

        /// <summary>
        /// 根据type创建信号
        /// </summary>
        /// <param name="type">信号类型</param>
        /// <param name="parameters"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Signal CreateSignal(int type, SPWGroupParameters parameters, string fileName)
        {
            Signal signal = null;
            // An unrecognized type code leaves signal null, so nothing is initialized and null is
            // returned.
            switch (type)
            {
                case SignalConst.SIG_NAME_SOUNDPOWER_OCTAVE: signal = new SoundPowerOctSignal(); break;
                case SignalConst.SIG_NAME_SOUNDPOWER_BAYAWP: signal = new SoundPowerBayawpSignal(); break;
                case SignalConst.SIG_NAME_SOUNDPOWER_ENVIRONK2: signal = new SoundPowerEnvironK2Signal(); break;
            }

            if (signal != null)
            {
                InitAttriAndHeader(signal, parameters);
            }
            return signal;
        }

        /// <summary>
        /// 分析结果信号名集合
        /// </summary>
        private static readonly string[] SignalNameSet = new string[] { "LW", "Lp", "LpAve", "NosieAve", "k1", "k2" };

        /// <summary>
        /// 分析结果文件扩展名集合
        /// </summary>
        private static readonly string[] FileSuffixSet = new string[] { ".soundPowerOct", ".soundPowerk1", ".soundPowerk2" };
    }
}
