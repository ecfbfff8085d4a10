/*
 * Turns a set of measured time signals into octave-band sound power results as one ISubAlgorithm
 * step. InitOutputFiles and InitOutputSignals share a fixed layout: three shared results at
 * destinations 0 to 2, all written to files[0], then for each input item i an "Lp_i" signal at 3 +
 * 2i with files[1 + 2i] and a "k1_i" signal at 4 + 2i with files[2 + 2i]. Execute reads each
 * matched source in full, computes band levels and a background correction per item, combines the
 * items, sums them and applies a reference-condition correction, writing each curve through
 * GetOctaveYValue and DealSoundPowerData. CreateOrOpenFile binds signals to the files and writes
 * or reads their headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;

namespace Algorithm
{
    public class SPPrecisionAlgoImpl : ISubAlgorithm
    {
        /// <summary>
        /// Used by position: the first three name destinations 0 to 2, the last two are prefixes
        /// for the per-item "Lp_i" and "k1_i" signals.
        /// </summary>
        private static readonly string[] SignalNameSet = new string[]{ "Lpf","Lw","NLw","Lp","k1"};
        /// <summary>
        /// Suffix 0 is for the shared file, 1 for each item's Lp file and 2 for each item's k1
        /// file.
        /// </summary>
        private static readonly string[] FileSuffixSet = new string[] { ".soundPowerOct", ".soundPowerOctLp", ".soundPowerk1" };
        //文件操作
        private const int FileCount = 1;//1代码Tff数据文件

        #region ISubAlgorithm 成员

        public void InitOutputFiles(String fileName, SPWGroupParameters parameters, ref SourceDataOperator[] files)
        {
            // One shared file plus two per input item: 3 items give 1 + 6 = 7 files, each with a
            // 4096-byte header area.
            int fileCount = FileCount + parameters.InputItemsCount * 2;
            files = new SourceDataOperator[fileCount];
            for (int i = 0; i < fileCount; ++i)
            {
                 files[i]=new SourceDataOperator();
                 files[i].SetFileHeadSize(4096);

            }
        }

        public void InitOutputSignals(List<Signal> source, List<int> signalTypes, List<Signal> destination, String fileName, SPWGroupParameters parameters)
        {
            #region 垒积倍频程信号类型
            // Types 112 and 113 are the two types CreateSignal accepts.
            signalTypes.Add(112);
            signalTypes.Add(113);
            #endregion

            #region 创建对应的信号实例
            Signal signal = null;//0
            signal = new SoundPowerOctSignal();//0
            //在此方法内定义了生成信号的数据类型，以此来确定计算规则,在当采集模块增加引入时信号的类型的值将变参到（0x75,0x76）
            (signal as SoundPowerOctSignal).SetSoundPowerOctaveDataType(2);
            destination.Add(signal);
            destination[destination.Count - 1].ChangeSignalName(SignalNameSet[0]);

            signal = new SoundPowerOctSignal();//1
            (signal as SoundPowerOctSignal).SetSoundPowerOctaveDataType(0);
            destination.Add(signal);
            destination[destination.Count - 1].ChangeSignalName(SignalNameSet[1]);

            signal = new SoundPowerOctSignal();//2
            (signal as SoundPowerOctSignal).SetSoundPowerOctaveDataType(1);
            destination.Add(signal);
            destination[destination.Count - 1].ChangeSignalName(SignalNameSet[2]);

            // With k1 output off the per-item signals are marked inside, and Execute also skips
            // writing them.
            bool is_out_k1 = parameters.IsOutPutK1;

            for (int index = 0; index < parameters.InputItemsCount; ++index)
            {
                signal = new SoundPowerOctSignal();
                signal.GetAttri().m_IsInside = !is_out_k1;
                (signal as SoundPowerOctSignal).SetSoundPowerOctaveDataType(6);
                destination.Add(signal);
                // Item names count from 0 ("Lp_0", "k1_0"), while CreateOrOpenFile numbers their
                // files from 1.
                destination[destination.Count - 1].ChangeSignalName(SignalNameSet[3]+"_"+index);

                signal = new SoundPowerBayawpSignal();
                signal.GetAttri().m_IsInside = !is_out_k1;
                destination.Add(signal);
                destination[destination.Count - 1].ChangeSignalName(SignalNameSet[4] + "_" + index);
            }            
            #endregion
        }

        public bool Execute(List<Signal> source, List<Signal> destination, SourceDataOperator[] files, SPWGroupParameters parameters, float sampleFreq, ref String msg)
        {
            //##################输入参数检查########################
            if (parameters.InputItemsCount == 0)
            {
                return false;
            }

            #region 获取输入
            // Inputs are matched by serial number: position i in SerialNumberSet becomes
            // signalSets[i], and an entry with no matching source stays null.
            string[] sarr = parameters.SerialNumberSet.Split(';');
            float[][] signalSets = new float[sarr.Length][];
            for (int i = 0; i < sarr.Length; ++i)
            {
                string one = sarr[i];
                foreach (var item in source)
                {
                    if (item.GetSerialNumber().Equals(one))
                    {
                        long readLength = item.GetTotalDataCount();
                        float[] sdata = new float[readLength];
                        float[] tdata = null;
                        item.ReadSerialDataFromFile(0, 0, readLength, ref sdata, ref tdata, false);
                        // For SurfaceOrPathID 12 to 15 with SpeedType 0, the time data first goes
                        // through GetModifyTimeData with OmigaR and TimeR.
                        if (parameters.SurfaceOrPathID >= 12 && parameters.SurfaceOrPathID <= 15 && parameters.SpeedType == 0)
                        {
                            signalSets[i] = AcousticsFunc.GetModifyTimeData(sdata, parameters.OmigaR, parameters.TimeR);
                        }
                        else
                        {
                            signalSets[i] = sdata;
                        }
                        break;
                    }
                }
            }
            //##################背景噪声信号获取########################
            string[] bgarr = parameters.BackgroudNoiseSet.Split(';');
            // Background signals are matched the same way by position in BackgroudNoiseSet,
            // without any time modification.
            float[][] backSet = new float[bgarr.Length][];
            for (int i = 0; i < bgarr.Length; ++i)
            {
                string one = bgarr[i];
                foreach (var item in source)
                {
                    if (item.GetSerialNumber().Equals(one))
                    {
                        long readLength = item.GetTotalDataCount();
                        float[] sdata = new float[readLength];
                        float[] tdata = null;
                        item.ReadSerialDataFromFile(0, 0, readLength, ref sdata, ref tdata, false);
                        backSet[i] = sdata;
                        break;
                    }
                }
            }
            #endregion

            #region 算法处理
            bool isApplyBgData = parameters.IsApplyNoiseData;
            // Buffer with one value per centre frequency, refilled by GetOctaveYValue before each
            // write.
            float[] fData = new float[parameters.OctaveParameters.m_CenterFreqNum];
            #region 计算各个测量表面上倍频程级
            //####################计算各个测量表面上倍频程级，单个表面计算哪怕混合点为0时也可使用####################
            double[][] lpdatas = new double[parameters.InputItemsCount][];
            // groupCount ends as the shortest surface curve length, so combining the items never
            // indexes past any of them.
            int groupCount = int.MaxValue;
            for (int i = 0; i < parameters.InputItemsCount; ++i)//计算各个测量表面上倍频程级 
            {
                //######第一步：获取含有噪声的单个测点信号LPi,j######
                double[] lpAveData = null;
                // First step for item i: averaged band levels of the measured signal, with
                // AnlysisBlockSize passed for both block-size arguments.
                AcousticsFunc.SPPrecisionCalcLpAve(signalSets[i], parameters.AnlysisBlockSize, parameters.AnlysisBlockSize, sampleFreq, parameters.OctaveParameters.m_WindowParam.m_nWinType, parameters.OctaveParameters.m_AverageType, parameters.OctaveParameters.m_Overlap, parameters.BasicSoundParameters.m_fltBaseSoundPress,
                    parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_WeightType, parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex, out lpAveData);
                //######第二步：获取背景噪声下的声压级LPbgi,j######
                double[] lpbg = null;
                // Background levels come from the measured background signal when IsApplyNoiseData
                // is set; if none were computed and BackgroundNoiseMode is 1, every band gets
                // BgNosieValue.
                if (isApplyBgData)
                {
                    AcousticsFunc.SPPrecisionCalcLpAve(backSet[i], parameters.AnlysisBlockSize, parameters.AnlysisBlockSize, sampleFreq, parameters.OctaveParameters.m_WindowParam.m_nWinType, parameters.OctaveParameters.m_AverageType, parameters.OctaveParameters.m_Overlap, parameters.BasicSoundParameters.m_fltBaseSoundPress,
                     parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_WeightType, parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex, out lpbg);
                }
                if (lpbg == null && parameters.BackgroundNoiseMode == 1)
                {//背景声压级曲线为恒定值
                    lpbg = new double[lpAveData.Length];
                    for (int j = 0; j < lpbg.Length; ++j)
                        lpbg[j] = parameters.BgNosieValue;
                }

                //######第三步：获取总声压级噪声修正量Kji######
                double[] k1 = null;
                // k1 is all zeros when ApplyBackgroundNoise is off; in mode 0 every band gets
                // BgNosieOffsetValue, and in any other mode GetK1 derives it from measured and
                // background levels with 0.5.
                if (parameters.ApplyBackgroundNoise)
                {
                    if (parameters.BackgroundNoiseMode == 0)
                    {//校正测试表面的声压级的噪声偏离值为恒定值
                        k1 = new double[lpAveData.Length];
                        for (int j = 0; j < k1.Length; ++j)
                            k1[j] = parameters.BgNosieOffsetValue;
                    }
                    else
                    {//校正测试表面的声压级的噪声偏离值为0.5dB查表值
                        k1 = AcousticsFunc.GetK1(lpAveData, lpbg, 0.5f);
                    }
                }
                else
                {
                    k1 = new double[lpAveData.Length];
                }

                //######第四步：获取测试表面总声压级Lpfi,j######
                bool is_out_k1 = parameters.IsOutPutK1;
                if (is_out_k1)
                {
                    AcousticsConst.GetOctaveYValue(k1, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, fData);
                    // The k1 curve for item i goes to destination 4 + 2i and files[2 + 2i]; for i
                    // = 1 that is destination 6 and files[4].
                    SPWHelper.DealSoundPowerData(destination[4 + i * 2] as SoundPowerBayawpSignal, 0, 0, fData, files[2 + i * 2], parameters);
                }

                double[] lpSurface = null;
                double aSurface = 0, cdb = 0;
                // Applies k1 to the averaged levels within the octave index range, giving the
                // corrected surface curve in dB.
                AcousticsFunc.SPPrecisionCalcLpModify(lpAveData, k1, parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex,
                    out lpSurface, ref aSurface, ref cdb);//单位dB
                if (is_out_k1)
                {
                    AcousticsConst.GetOctaveYValue(lpSurface, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, fData);
                    // The corrected curve for item i goes to destination 3 + 2i and files[1 + 2i].
                    SPWHelper.DealSoundPowerData(destination[3 + i * 2] as SoundPowerOctSignal, 0, 0, fData, files[1 + i * 2], parameters);
                }
                lpdatas[i] = lpSurface;//将高斯噪声修正的表面值_dB为单位
                groupCount = lpSurface.Length < groupCount ? lpSurface.Length : groupCount;
            }
            #endregion end 计算各个测量表面上倍频程级 

            #region 计算声源的声功率级
            // With an area set the items are combined using those areas; when GetAreaSet returns
            // null the overload without areas is used.
            double[] ws = SPWHelper.GetAreaSet(parameters);
            double[] lw = null;
            double Norm_SPi = 0;
            double sumSPi2A = 0;            
            //#####计算各个倍频带的声功率级#####
            if (ws != null)
            {
                AcousticsFunc.SPPrecisionCalcLpSurface(lpdatas, parameters.InputItemsCount, groupCount, parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex,  ws, out lw, ref Norm_SPi, ref sumSPi2A);          
            }
            else
            {
                AcousticsFunc.SPPrecisionCalcLpSurface(lpdatas, parameters.InputItemsCount, groupCount, parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex, out lw, ref Norm_SPi, ref sumSPi2A);
            }

            AcousticsConst.GetOctaveYValue(lw, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, fData);
            // Destinations 0, 1 and 2 all write to files[0], which CreateOrOpenFile opens with a
            // share count of 7.
            SPWHelper.DealSoundPowerData(destination[0] as SoundPowerOctSignal, 0, 0, fData, files[0], parameters);
            #endregion
            #region 倍频带声功率级经过多个表面的能量值求和为声源总声功率级Lw            
            double[] W = null;
            double Sumw1 = 0, Sumk2Norm = 0;
            double sumArea = SPWHelper.GetTotalArea(parameters);
            // Sums the band curve into W using the total area.
            AcousticsFunc.SPProjectEasyCalcSPower(lw, parameters.OctaveParameters.m_OctaveLowIndex, parameters.OctaveParameters.m_OctaveHighIndex, sumArea, out W, out Sumw1, out Sumk2Norm);
            AcousticsConst.GetOctaveYValue(W, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, fData);
            SPWHelper.DealSoundPowerData(destination[1] as SoundPowerOctSignal, 0, 0, fData, files[0], parameters);
            #endregion
            #region 倍频带声功率级修改为在标准气象条件下的声功率级，气象修正
            // Correction to reference conditions from ambient temperature, total area and
            // pressure, with 101325 Pa (the standard atmosphere) as reference; GetNormLw applies
            // it to W.
            double KNorm = AcousticsFunc.CalcNormCoef(parameters.BasicSoundParameters.m_fltEnviroTemperature, (float)sumArea, (float)parameters.BasicSoundParameters.m_dbEnviroPressure,1,101325f);
            double[] NormW = AcousticsFunc.GetNormLw(W, KNorm);
            AcousticsConst.GetOctaveYValue(NormW, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, fData);
            SPWHelper.DealSoundPowerData(destination[2] as SoundPowerOctSignal, 0, 0, fData, files[0], parameters);
            #endregion
            #endregion end 计算声源的声功率级

            return true;
        }

        #endregion

        public void CreateOrOpenFile(string strDir, bool bCreate, SPWGroupParameters parameters, String fileName, List<Signal> destination, SourceDataOperator[] files, CDataCollect dataCollect, int instantBlockSize, float sampleFreq)
        {
            // Destinations 0 to 2 share files[0]; its header is written or read using destination
            // 0.
            var file = files[0];
            // 设置输入信号操作实例
            for (int i = 0; i < 3; ++i)
            {
                destination[i].SetDataOperator(file);
            }
            //---文件操作实例的参数设置和打开
            CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName, FileSuffixSet[0], destination[0], file, dataCollect, instantBlockSize, sampleFreq, 7);

            // Item i gets base name fileName + "_" + (i + 1) for both its files, told apart by
            // suffix: i = 0 gives base "name_1" with the Lp and k1 suffixes.
            for (int i = 0; i < parameters.InputItemsCount; ++i)
            {
                //输出总声压级
                Signal signal0Tff = destination[3 + i * 2];
                SourceDataOperator fileTff = files[1 + i * 2];
                signal0Tff.SetDataOperator(fileTff);
                CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName + "_" + (i+1).ToString(), FileSuffixSet[1], signal0Tff, fileTff, dataCollect, instantBlockSize, sampleFreq, 7);
                //输出级噪声修正量
                Signal signalbFilter = destination[4 + i * 2];
                SourceDataOperator fileBFilter = files[2 + i * 2];
                signalbFilter.SetDataOperator(fileBFilter);
                // The k1 files use a share count of 1, the Lp and shared files 7.
                CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName + "_" + (i + 1).ToString(), FileSuffixSet[2], signalbFilter, fileBFilter, dataCollect, instantBlockSize, sampleFreq,1);
            }
        }

        private void CreateOrOpenOctaveFile(string strDir, bool bCreate, SPWGroupParameters parameters, String fileName,
            string fileSuffix, Signal destination, SourceDataOperator file, CDataCollect dataCollect, int instantBlockSize, float sampleFreq, int shareCount = 1)
        {
            // Record size is one float per centre frequency: 10 bands give 40 bytes.
            int Size = sizeof(float) * parameters.OctaveParameters.m_CenterFreqNum;
            //设置文件实例默认参数
            file.SetParam(dataCollect, Size, instantBlockSize, sampleFreq, shareCount, 0);
            file.OpenFile(strDir, fileName, fileSuffix, bCreate, false, true);
            if (bCreate)
            {
                SaveOctaveFileHeader(0, destination, file);
            }
            else
            {
                ReadOctaveFileHeader(destination, file);
            }
        }

        private void SaveOctaveFileHeader(int bCorectSaveFlag, Signal _Signal, SourceDataOperator _File)
        {
            FileHeadInfo SourceHeadData = new FileHeadInfo();
            // Records one signal header of the marshalled size of the signal's header type, with
            // the flag passed in.
            SourceHeadData.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(_Signal.GetHeaderType()),
                bCorectSaveFlag);
            byte[] buf1 = ObjectBytesMutualConvert.ObjectToBytes(SourceHeadData);
            _File.WriteHeadData(0, buf1, 0, buf1.Length);

            byte[] buf2 = ObjectBytesMutualConvert.ObjectToBytes(_Signal.GetHeader());
            // The signal header directly follows the header info; reading finds it at
            // GetHeadInfoSize().
            _File.WriteHeadData(buf1.Length, buf2, 0, buf2.Length);
        }

        private void ReadOctaveFileHeader(Signal signal, SourceDataOperator file)
        {
            if (signal == null || !signal.IsStoreData())
                return;
            FileHeadInfo SourceHeadData = new FileHeadInfo();

            int len = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] buf1 = new byte[len];
            // A short read of either part returns early and leaves the signal's header unchanged.
            int nPos1 = file.ReadHeadData(buf1, 0, buf1.Length);
            if (nPos1 != len)
            {
                return;
            }
            SourceHeadData = ObjectBytesMutualConvert.BytesToObject(buf1, 0, buf1.Length,
                SourceHeadData.GetType()) as FileHeadInfo;

            // Only a header whose flag checks out is applied.
            if (SourceHeadData != null && SourceHeadData.IsFlagCorrect())
            {
                byte[] buf2 = new byte[SourceHeadData.GetSignalHeaderSize()];
                nPos1 = file.ReadHeadData(buf2, SourceHeadData.GetHeadInfoSize(), buf2.Length);
                if (nPos1 != buf2.Length)
                {
                    return;
                }
                SignalHeader nSignalHeaderDataNew = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(buf2, 0, buf2.Length,
                    signal.GetHeaderType());
                signal.SetHeader(nSignalHeaderDataNew);
            }
        }

        public void InitAttriAndHeader(Signal signal, SPWGroupParameters parameters)
        {

                // Octave signals get a clone of the octave parameters, an updated header and a
                // fixed block size of AcousticsConst.NUMBER1024; any other type is only written to
                // the console by type name.
                if (signal is OctaveSignal)
                {
                    OctaveSignal os = signal as OctaveSignal;
                    OctaveAttri attri = os.GetOctaveAttri();
                    attri.m_AlgParam = parameters.OctaveParameters.Clone();
                    OctaveHeader head = os.GetOctaveHeader();
                    head.UpdateHeader(attri);
                    // 设置分析块的大小,占用源信号的块大小
                    signal.SetAnalysisBlockSize(AcousticsConst.NUMBER1024);//暂行先设定为1024
                }
                else
                {
                    System.Console.WriteLine(signal.GetType().ToString());
                }
        }

        public Signal CreateSignal(int type, SPWGroupParameters parameters, string fileName)
        {
            Signal result = null;
            // 112 and 113 map to the two signal classes; any other type returns null without
            // initialization.
            switch (type)
            {
                case 112:
                    result = new SoundPowerOctSignal();
                    break;
                case 113:
                    result = new SoundPowerBayawpSignal();
                    break;
                default:
                    break;
            }
            if (result != null)
            {
                InitAttriAndHeader(result, parameters);
            }
            return result;
        }
    }
}
