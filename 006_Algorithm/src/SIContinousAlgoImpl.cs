/*
 * Computes sound power results for one or more scan surfaces and stores them as octave-band
 * signals spread over several files. The host sizes the file array with InitOutputFiles and builds
 * the destination list with InitOutputSignals. It then calls CreateOrOpenFile to bind each
 * destination signal to its file, and finally Execute. Execute reads the paired measurement and
 * background-noise channels named in the parameters and derives per-scan and per-surface Lwi, the
 * total Lw, F+/- and Fpi. It writes them into the signals and files and fills the drawing rows,
 * addressing destinations and files by the fixed layout the two Init methods create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 声强法声功率算法负责软件扩展二类算法的实现
    /// </summary>
    public class SIContinousAlgoImpl: ISubAlgorithm
    {
        #region ISubAlgorithm 成员

        /// <summary>
        /// Allocates one file for the Fpi and F+/- pair, one for Lw, and one per scan surface; with
        /// scan counts {2, 3} that is 2 + 2 = 4 files, each given a 4096-byte header area.
        /// </summary>
        public void InitOutputFiles(string fileName,  SPWGroupParameters parameters, ref SourceDataOperator[] files)
        {
            int fileCount = 2;

            //每个扫描面各加一个文件
            fileCount += SPWHelper.GetScanCount(parameters).Count;

            files = new SourceDataOperator[fileCount];
            for (int i = 0; i < fileCount; i++)
            {
                files[i] = new SourceDataOperator();

                //设置文件头高度 2020.3.6
                files[i].SetFileHeadSize(4096);
            }
        }

        public void InitOutputSignals(List<Signal> source, List<int> signalTypes, List<Signal> destination, string fileName,
            SPWGroupParameters parameters)
        {
            // Registers both result types this class can create (see CreateSignal), adding each
            // only if it is not already in the list.
            if (!signalTypes.Contains(115) )
            {
                signalTypes.Add(115);
            }
            if (!signalTypes.Contains(112))
            {
                signalTypes.Add(112);
            }

            // Destination order matters: index 0 is Fpi, 1 is F+/-, 2 is Lw, and CreateOrOpenFile
            // and SaveSignalData address them by these fixed positions.
            SoundPowerFJudgeSignal sligleJudgeSignal = new SoundPowerFJudgeSignal();
            sligleJudgeSignal.ChangeSignalName("Fpi");
            sligleJudgeSignal.SetSoundPowerJudgeDataType(SoundPowerJudgeDataType.Fpi);
            destination.Add(sligleJudgeSignal);

            sligleJudgeSignal = new SoundPowerFJudgeSignal();
            sligleJudgeSignal.ChangeSignalName("F+/-");
            sligleJudgeSignal.SetSoundPowerJudgeDataType(SoundPowerJudgeDataType.Ff);
            destination.Add(sligleJudgeSignal);

            SoundPowerOctSignal soundPowerOctSignal = new SoundPowerOctSignal();
           soundPowerOctSignal.ChangeSignalName("Lw");
            soundPowerOctSignal.SetSoundPowerOctaveDataType(SoundPowerOctDataType.Lw);
            destination.Add(soundPowerOctSignal);


            // Each surface gets a summary Lwi signal followed by one signal per scan. With scan
            // counts {2, 3}: index 3 is surface 1's summary, 4-5 its scans, 6 is surface 2's
            // summary, 7-9 its scans, for 10 signals in all.
            List<int> countList = SPWHelper.GetScanCount(parameters);
            for (int j = 0; j < countList.Count; j++)
            {
                SoundPowerFJudgeSignal signal = new SoundPowerFJudgeSignal();
                signal.ChangeSignalName("Lw_i" + (j + 1).ToString() + ObdeVio.MultiLanguage.GetText(8218));
                signal.SetSoundPowerJudgeDataType(SoundPowerJudgeDataType.Lwi);
                destination.Add(signal);

                for (int i = 0; i < countList[j]; i++)
                {
                    signal = new SoundPowerFJudgeSignal();
                    signal.ChangeSignalName("Lw_i(" + (i + 1).ToString() + ")");
                    // Per-scan data types are the enum value Lwi plus the 1-based scan number, and
                    // the numbering restarts at each surface.
                    signal.SetSoundPowerJudgeDataType((SoundPowerJudgeDataType)((int)SoundPowerJudgeDataType.Lwi + i + 1));
                    destination.Add(signal);
                }
            }
        }

        public bool Execute(List<Signal> source, List<Signal> destination, SourceDataOperator[] files,
            SPWGroupParameters parameters, float sampleFreq, ref string msg)
        {
            // Only null or empty lists are rejected here; a null parameters object is caught in
            // DealData, which also sets msg.
            if (null == source || 0 == source.Count || null == destination || 0 == destination.Count)
            {
                return false;
            }

            return DealData(source, destination, files, parameters, sampleFreq, ref msg);
        }

        #endregion

        /// <summary>
        /// 按序列号获取信号
        /// </summary>
        private Signal GetSignal(List<Signal> source, string serialNum)
        {
            // Linear search returning the first signal whose serial number matches exactly, or
            // null when none does; callers pass that null on to ReadData, which yields null data
            // for it.
            Signal result = null;
            foreach (Signal signal in source)
            {
                if (signal.GetSerialNumber() == serialNum)
                {
                    result = signal;
                    break;
                }
            }
            return result;
        }

        #region ISubAlgorithm 成员

        public void CreateOrOpenFile(string strDir, bool bCreate, SPWGroupParameters parameters, string fileName,
            List<Signal> destination, SourceDataOperator[] files, CDataCollect dataCollect, int instantBlockSize, float sampleFreq)
        {
            //Fpi与F+/-共用同一个文件
            SourceDataOperator file = files[0];
            // Both judge signals write to files[0]; the header saved to or read from that file
            // belongs to destination[0].
            for (int i = 0; i < 2; i++)
            {
                Signal signal = destination[i];
                signal.SetDataOperator(file);
            }
            CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName, fileExt[0], destination[0], file, dataCollect, instantBlockSize, sampleFreq, 5);

            //声功率级
            file = files[1];
            Signal sigLw = destination[2];
            sigLw.SetDataOperator(file);
            CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName, fileExt[1], sigLw, file, dataCollect, instantBlockSize, sampleFreq, 7);

            //每个扫描面一个文件
            List<int> countList = SPWHelper.GetScanCount(parameters);

            // Surface signals begin at destination index 3 in the order InitOutputSignals added
            // them; each surface takes its scan count plus one for the summary signal.
            int indexOfIpwtf = 3;
            for (int j = 0; j < countList.Count; j++)
            {
                file = files[j + 2];

                Signal soundLevelJudgeSurface = null;
                // After this loop soundLevelJudgeSurface holds the surface's last scan signal, and
                // its header is the one saved into or read from the surface file. The suffix gets
                // the 1-based surface number, e.g. .soundPowerSufaceJudge2 for the second surface.
                for (int i = 0; i < countList[j] + 1; i++)
                {
                    soundLevelJudgeSurface = destination[indexOfIpwtf];
                    soundLevelJudgeSurface.SetDataOperator(file);
                    indexOfIpwtf++;
                }

                CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName, fileExt[2] + (j + 1).ToString(), soundLevelJudgeSurface, file, dataCollect, instantBlockSize, sampleFreq, 3 + countList[j]);
            }
        }

        public void InitAttriAndHeader(Signal signal, SPWGroupParameters parameters)
        {
            // Octave signals get a clone of the octave parameters as attributes, a header
            // refreshed from those attributes and an analysis block size of 1024; any other signal
            // type is only reported on the console.
            if (signal is OctaveSignal)
            {
                OctaveSignal _Signal = signal as OctaveSignal;
                OctaveAttri _Attri = _Signal.GetOctaveAttri();
                _Attri.m_AlgParam = parameters.OctaveParameters.Clone();
                OctaveHeader _Header = _Signal.GetOctaveHeader();
                _Header.UpdateHeader(_Attri);
                _Signal.SetAnalysisBlockSize(1024);
            }
            else
            {
                Console.WriteLine(signal.GetType().ToString());
            }
        }


        public Signal CreateSignal(int type, SPWGroupParameters parameters, string fileName)
        {
            Signal signal = null;
            // Only types 112 and 115 are known here; any other type returns null and skips
            // initialization.
            switch (type)
            {
                case 112:
                    {
                        signal = new SoundPowerOctSignal();

                    }
                    break;
                case 115:
                    {
                        signal = new SoundPowerFJudgeSignal();
                    }
                    break;

            }

            if (null != signal)
            {
                InitAttriAndHeader(signal, parameters);
            }

            return signal;
        }
        #endregion

        /// <summary>
        /// Suffixes for the Fpi/F+/- file, the Lw file and the surface files, in that order; the
        /// surface suffix gets the surface number appended.
        /// </summary>
        private string[] fileExt = new string[3]
        {
            ".soundPowerJudge",
            ".soundPowerOct",
            ".soundPowerSufaceJudge",
        };

        void CreateOrOpenOctaveFile(string strDir, bool bCreate, SPWGroupParameters parameters,
                                    string fileName, string fileSuffix, Signal destination,
                                    SourceDataOperator file, CDataCollect dataCollect, int instantBlockSize,
                                    float sampleFreq, int shareCount = 1)
        {
            // Each data block holds one float per octave centre frequency, so 31 bands give a
            // 124-byte block.
            int fileSize = parameters.OctaveParameters.m_CenterFreqNum * sizeof(float);
            file.SetParam(dataCollect, fileSize, instantBlockSize, sampleFreq, shareCount, 0);
            // A new file gets a fresh header from the signal; an existing file's header is read
            // back into the signal.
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

        void SaveOctaveFileHeader(int bCorectSaveFlag, Signal _Signal, SourceDataOperator _File)
        {
            // Header layout is the FileHeadInfo record at offset 0, then the signal header right
            // after it, its size taken from the marshaled size of the signal's header type.
            FileHeadInfo info = new FileHeadInfo();
            info.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(_Signal.GetHeaderType()), bCorectSaveFlag);
            byte[] headinfo = ObjectBytesMutualConvert.ObjectToBytes(info);
            _File.WriteHeadData(0, headinfo, 0, headinfo.Length);
            byte[] bytesheader = ObjectBytesMutualConvert.ObjectToBytes(_Signal.GetHeader());
            _File.WriteHeadData(headinfo.Length, bytesheader, 0, bytesheader.Length);
        }

        void ReadOctaveFileHeader(Signal signal, SourceDataOperator file)
        {
            // Signals that do not store data keep their in-memory header.
            if (null == signal || false == signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo info = new FileHeadInfo();
            int readLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] buffer = new byte[readLen];
            // A short read of either part returns silently and leaves the signal's header as it
            // was; the signal header is read only when the info record's flag checks out, from the
            // offset the record reports.
            int bufferLen = file.ReadHeadData(buffer, 0, buffer.Length);
            if (bufferLen != readLen)
            {
                return;
            }
            info = ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, info.GetType()) as FileHeadInfo;
            if (null != info && true == info.IsFlagCorrect())
            {
                buffer = new byte[info.GetSignalHeaderSize()];
                bufferLen = file.ReadHeadData(buffer, info.GetHeadInfoSize(), buffer.Length);
                if (bufferLen != buffer.Length)
                {
                    return;
                }
                SignalHeader header = ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, signal.GetHeaderType()) as SignalHeader;
                signal.SetHeader(header);
            }
        }

        #region 算法实现

        /// <summary>
        /// 声强法声功率核心算法的实现
        /// </summary>
        /// <param name="source">原始信号集合</param>
        /// <param name="destination">目标信号集合</param>
        /// <param name="files">存储对象集合（对应声功率、声压级、扫描面）</param>
        /// <param name="paramters">本实例的参数设置</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="msg">消息</param>
        /// <returns>true：算法执行（但不一定完全成功）；false：算法根本就没有执行</returns>
        bool DealData(List<Signal> source, List<Signal> destination, SourceDataOperator[] files,
            SPWGroupParameters paramters, float sampleFreq, ref string msg)
        {
            // Missing parameters or source signals fail with a localized message; surfaces skipped
            // inside CalAllLW do not by themselves stop the method from returning true.
            if (null == source || 0 == source.Count || null == paramters)
            {
                msg = ObdeVio.MultiLanguage.GetText(8211);
                return false;
            }

            List<List<double[]>> lstWdata;
            bool[][] pbisplus = null;
            // Per-surface combined Lwi, their sign flags and the raw per-scan series for each
            // surface.
            double[][] allLwi = CalAllLW(paramters, source, sampleFreq, out pbisplus, out lstWdata);
      
            //计算总的声功率（用于后续计算声压压强级）
            double[] F, withSignal;
            // Combines the surfaces into the total Lw, which is returned, and F, which is later
            // saved as the F+/- signal.
            double[] otLowWithSignal = CalTotalLW(paramters, allLwi, pbisplus, out withSignal, out F);


            // signalData holds measurement channels first, then background-noise channels, each in
            // serial-number order; e.g. 'a;b' and 'n1;n2' give [a, b, n1, n2].
            string[] SerialNumberList = paramters.SerialNumberSet.Split(new Char[] { ';' });
            string[] backGSerialNumList = paramters.BackgroudNoiseSet.Split(new Char[] { ';' });
            int followPointCount = SerialNumberList.Length + backGSerialNumList.Length;
            float[][] signalData = new float[followPointCount][];

       
            //后期添加，修复读取噪声、信号长度不一致问题
            long minCount = MinDataCount(source);

            // Every channel is read with the shortest length among all source signals so the
            // arrays line up; a serial number with no matching signal leaves a null entry.
            for (int i = 0; i < SerialNumberList.Length; i++)
            {
                signalData[i] = ReadData(GetSignal(source, SerialNumberList[i]), minCount);
            }
            
            for (int i = 0; i < backGSerialNumList.Length; i++)
            {
                signalData[i + SerialNumberList.Length] = ReadData(GetSignal(source, backGSerialNumList[i]), minCount);
            }
            
            double S0 = 1;
            // Fpi uses the sample rate of the first source signal, while CalAllLW uses the
            // sampleFreq argument.
            double[] Fpi = CalFPI(paramters, signalData, followPointCount, otLowWithSignal, S0, source[0].GetSampleFreq());

            //获取X轴
            float[] xInZero = null; ;
            // The x axis comes from destination[0] with one point per entry of F, and σ is
            // computed for each x from the octave type and weighting settings.
            destination[0].CalXData(0, F.Length, ref xInZero);

            //σ值
            float[] wrongFpi = null;
            if (null != xInZero && xInZero.Length > 0)
            {
                wrongFpi = new float[xInZero.Length];
                for (int i = 0; i < xInZero.Length; i++)
                {
                    wrongFpi[i] = (float)AcousticsConst.GetσValue(paramters.OctaveParameters.m_OctaveType, xInZero[i], paramters.OctaveParameters.m_WeightType);
                }
            }

            // Any missing result stops the run here with a localized message, before anything is
            // saved to the signals or files.
            if (null == Fpi || null == F ||  null == otLowWithSignal || null == lstWdata)
            {
                msg = ObdeVio.MultiLanguage.GetText(8212);
                return false;
            }

            SaveSignalData(paramters, destination, files, xInZero, wrongFpi, Fpi, F, otLowWithSignal, lstWdata);
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Returns, per surface, the combined Lwi from CalcLwi and fills pbisplus with that call's
        /// flags; lstWData gets one list per surface holding each scan's Lwi followed by the
        /// combined series.
        /// </summary>
        double[][] CalAllLW(SPWGroupParameters paramters, List<Signal> source, float sampleFreq, out bool[][] pbisplus, out List<List<double[]>> lstWData)
        {
            lstWData = new List<List<double[]>>();
            List<int> MeasureSCCount = SPWHelper.GetScanCount(paramters);
            int facrCount = MeasureSCCount.Count;
            double[][] lstS = new double[facrCount][];
            double[] areaList = SPWHelper.GetAreaSet(paramters);

            // Splits the flat area list by scan count: counts {2, 3} and areas [a0..a4] give {a0,
            // a1} and {a2, a3, a4}.
            int startIndex = 0;
            for (int i = 0; i < facrCount; i++)
            {
                int areaCount = MeasureSCCount[i];
                double[] tempList = new double[areaCount];
                for (int j = 0; j < areaCount; j++)
                {
                    tempList[j] = areaList[startIndex + j];
                }
                lstS[i] = tempList;
                startIndex += areaCount;
            }

            string[] SerialNumberList = paramters.SerialNumberSet.Split(new Char[] { ';' });
            string[] backGSerialNumList = paramters.BackgroudNoiseSet.Split(new Char[] { ';' });

            Signal[][] inputFaceMicPressSignal = new Signal[facrCount][];
            Signal[][] inputFaceBackNoiseSignal = new Signal[facrCount][];

            // Serial-number lists are sliced the same way, so the measurement and noise channels
            // at the same position pair up per scan; both lists need at least as many entries as
            // the total scan count.
            int sIndex = 0;
            for (int i = 0; i < facrCount; i++)
            {
                int areaCount = MeasureSCCount[i];
                int eIndex = sIndex + areaCount;

                Signal[] tempSignalArray = new Signal[areaCount];
                for (int j = sIndex; j < eIndex; j++)
                {
                    tempSignalArray[j - sIndex] = GetSignal(source, SerialNumberList[j]);
                }
                inputFaceMicPressSignal[i] = tempSignalArray;

                Signal[] tempNoiseSignalArray = new Signal[areaCount];
                for (int j = sIndex; j < eIndex; j++)
                {
                    tempNoiseSignalArray[j - sIndex] = GetSignal(source, backGSerialNumList[j]);
                }
                inputFaceBackNoiseSignal[i] = tempNoiseSignalArray;

                sIndex = eIndex;
            }
            //后期添加，修复读取噪声、信号长度不一致问题
            long minCount = MinDataCount(source);
            pbisplus = new bool[facrCount][];
            double wwithsignal, inputwithSignal;
            double[][] ChangedLwi = new double[facrCount][];
            double[][] allLwi = new double[facrCount][];
            for (int valueIndex = 0; valueIndex < facrCount; valueIndex++)
            {
                Signal[] sigArray = inputFaceMicPressSignal[valueIndex];
                Signal[] sigNoiseArray = inputFaceBackNoiseSignal[valueIndex];
                List<double[]> currentlstWdata = new List<double[]>();
                lstWData.Add(currentlstWdata);

                // A surface whose signal and noise counts differ is skipped. Its slot in the
                // returned arrays stays null, and its lstWData entry stays empty.
                if (null == sigArray || null == sigNoiseArray || sigArray.Length == 0 || sigArray.Length != sigNoiseArray.Length)
                {
                    continue;
                }

                // Both sides are read to the common minimum length.
                float[][] signalDataArray = ReadData(sigArray, minCount);
                float[][] noiseDataArray = ReadData(sigNoiseArray, minCount);
                if (null == signalDataArray && null == noiseDataArray && signalDataArray.Length == 0 || signalDataArray.Length != noiseDataArray.Length)
                {
                    continue;
                }

                int valueCount = MeasureSCCount[valueIndex];

                double[][] Lwi = new double[valueCount][];               
                double[] Lbaver = null;
                bool[][] pbi = new bool[valueCount][];

                // Each scan is analysed on its own: a one-channel signal array and a one-channel
                // noise array go to SWEbySI together with the surface's full area array, and the
                // flag passed is the negation of IsPlusOnly.
                for (int faceSignaleIndex = 0; faceSignaleIndex < valueCount; faceSignaleIndex++)
                {
                    float[] signalData = signalDataArray[faceSignaleIndex];
                    float[] noiseData = noiseDataArray[faceSignaleIndex];

                    float[][] tempSignalData = new float[1][];
                    tempSignalData[0] = signalData;
                    float[][] tempNoiseData = new float[1][];
                    tempNoiseData[0] = noiseData;
                    AcousticsFunc.SWEbySI(tempSignalData, tempNoiseData, tempSignalData.Length, sampleFreq, paramters.AnlysisBlockSize, paramters.Distance, lstS[valueIndex],
                        paramters.OctaveParameters.m_WindowParam.m_nWinType, paramters.OctaveParameters.m_Overlap, !paramters.IsPlusOnly, paramters.BasicSoundParameters.m_dbEnviroPressure,
                        paramters.OctaveParameters.m_OctaveType, paramters.OctaveParameters.m_WeightType, paramters.OctaveParameters.m_OctaveLowIndex, paramters.OctaveParameters.m_OctaveHighIndex, out pbi[faceSignaleIndex], out Lbaver, out Lwi[faceSignaleIndex], out wwithsignal, out inputwithSignal);
                    currentlstWdata.Add(Lwi[faceSignaleIndex]); //需要单个Lwi值的addItle.
                }
                // CalcLwi merges the surface's scan results; its first output is what gets
                // returned and appended last to the surface's series list.
                AcousticsFunc.CalcLwi(Lwi, pbi, valueCount, out ChangedLwi[valueIndex], out allLwi[valueIndex],  out pbisplus[valueIndex]);
          
                currentlstWdata.Add(ChangedLwi[valueIndex]);   //需要Pw时间历程的addItle
            }

            return ChangedLwi;

        }

        double[] CalTotalLW(SPWGroupParameters paramters, double[][] TLwi, bool[][] Tpbisplusi, out double[] TwWithSignal,out double[] F)
        {       
            double[] ToatalLw;
            bool[] Tpbisplus;

            // CalcLw receives the surface count from the parameters, not from the length of TLwi.
            AcousticsFunc.CalcLw(TLwi, Tpbisplusi, SPWHelper.GetScanCount(paramters).Count, out F,out TwWithSignal, out ToatalLw, out Tpbisplus);
            return ToatalLw;
        }

       

        /// <summary>
        /// Computes an averaged level per frequency from all measurement and noise channels, taking
        /// the first channel's length as the sample count, then passes the resulting instant
        /// values, total Lw, total surface area and S0 to CalcFpI.
        /// </summary>
        double[] CalFPI(SPWGroupParameters paramters, float[][] signalData, int pointCount,double[] Tlw, double S0, float fs )
        {
            double totalArea = SPWHelper.GetTotalArea(paramters);
            double[] Fpi;
            double[] m_arfltInstantEF = null;double minEF;double maxEF;
             AcousticsFunc.SPProjectEasyCalcLpAve(signalData, pointCount, signalData[0].Length,
                paramters.AnlysisBlockSize, fs, paramters.OctaveParameters.m_WindowParam.m_nWinType, paramters.OctaveParameters.m_AverageType,
                paramters.OctaveParameters.m_Overlap, paramters.BasicSoundParameters.m_fltBaseSoundPress,
                paramters.OctaveParameters.m_OctaveType, paramters.OctaveParameters.m_WeightType, paramters.OctaveParameters.m_OctaveLowIndex,
                paramters.OctaveParameters.m_OctaveHighIndex, out m_arfltInstantEF, out minEF, out maxEF);
       
            
            AcousticsFunc.CalcFpI(m_arfltInstantEF, Tlw, totalArea, S0, out Fpi);
            return Fpi;//fpi
            
        }

        void SaveSignalData(SPWGroupParameters paramters, List<Signal> destination,
            SourceDataOperator[] files, float[] xData, float[] σValue, double[] fpi,double[] paddRemove, double[] lw,
            List<List<double[]>> lstlstWData)
        {
            //同一个OctaveSignal的信号ID可以不同，分别存储在同一文件中；文件不同，一定要赋予不同信号ID！！save sFpi
            float[] value = new float[paramters.OctaveParameters.m_CenterFreqNum];
            // value is a single band-count buffer reused for every write below; each
            // GetOctaveYValue call overwrites it before DealSoundPowerData stores it.
            AcousticsConst.GetOctaveYValue(fpi, (int)paramters.OctaveParameters.m_OctaveType, paramters.OctaveParameters.m_StartPos, paramters.OctaveParameters.m_CenterFreqNum, value);
            SPWHelper.DealSoundPowerData(destination[0] as SoundPowerFJudgeSignal, 0, 0, value, files[0], paramters);

            //save sfpoct
            AcousticsConst.GetOctaveYValue(paddRemove, (int)paramters.OctaveParameters.m_OctaveType, paramters.OctaveParameters.m_StartPos, paramters.OctaveParameters.m_CenterFreqNum, value);
            // F is stored beside Fpi in the shared files[0]; Lw goes to files[1].
            SPWHelper.DealSoundPowerData(destination[1] as SoundPowerFJudgeSignal, 0, 0, value, files[0], paramters);

            // save lw
            AcousticsConst.GetOctaveYValue(lw, (int)paramters.OctaveParameters.m_OctaveType, paramters.OctaveParameters.m_StartPos, paramters.OctaveParameters.m_CenterFreqNum, value);
            SPWHelper.DealSoundPowerData(destination[2] as SoundPowerOctSignal, 0, 0, value, files[1], paramters);

            // save lwi//
            List<int> countList = SPWHelper.GetScanCount(paramters);
            // surfaceStart tracks each surface's summary index in destination, starting at 3 and
            // advancing by scan count plus one, also for a skipped surface that has no series.
            int surfaceStart = 3;
            for (int j = 0; j < lstlstWData.Count; j++)
            {
                List<double[]> surfaceData = lstlstWData[j];
                for (int k = 0; k < surfaceData.Count; k++)
                {
                    double[] data = surfaceData[k];
                    AcousticsConst.GetOctaveYValue(data, (int)paramters.OctaveParameters.m_OctaveType, paramters.OctaveParameters.m_StartPos, paramters.OctaveParameters.m_CenterFreqNum, value);
                    // The octave mapping written into value on the line before is what gets saved.
                    float[] v = value;
                    // The combined series (last in surfaceData) goes to the surface's summary
                    // signal; the scans follow it in the destination layout.
                    int destIndex = (k == surfaceData.Count - 1) ? surfaceStart : surfaceStart + 1 + k;
                    SPWHelper.DealSoundPowerData(destination[destIndex] as SoundPowerFJudgeSignal, 0, 0, v, files[j + 2], paramters);
                }
                surfaceStart += countList[j] + 1;
            }

            #region 绘图数据准备
            // Drawing rows are rebuilt from scratch on each run.
            paramters.FJudgeRows.Clear();
            
            int minPntCount = xData.Length;
            
            // Rows stop at the shortest of the five per-band arrays.
            minPntCount = Math.Min(Math.Min(Math.Min(Math.Min(minPntCount, σValue.Length), fpi.Length ), paddRemove.Length ), lw.Length  );

            for (int i = 0; i < minPntCount; i++)
            {
                // For point i, each surface contributes the i-th value of every series it holds,
                // scans first and combined last; a skipped surface contributes an empty list.
                List<List<double>> eachGruoponePntW = new List<List<double>>();
                for (int j = 0; j < lstlstWData.Count; j++)
            {
                    List<double> oneGrouple = new List<double>();
                    for (int k = 0; k < lstlstWData[j].Count; k++)
                    {
                        oneGrouple.Add(lstlstWData[j][k][i]);
                    }
                    eachGruoponePntW.Add(oneGrouple);
                }

                // Row fields in order: x, Fpi, total Lw, F, σ.
                ContinousData cd = new ContinousData(xData[i], fpi[i] , lw[i] ,   paddRemove[i] , σValue[i], eachGruoponePntW);
                paramters.FJudgeRows.Add(cd);
            }
            #endregion
        }

        #endregion

        #region 本算法类要用到的函数
       

        /// <summary>
        /// 获得信号（自动区分各种信号类型）
        /// </summary>
        Signal[] FindSignal(List<Signal> source, string serialNumberSet)
        {
            // Returns matches in list order and drops serial numbers with no match, so the result
            // may be shorter than the list; null or empty input gives null.
            if (null == source || 0 == source.Count || string.IsNullOrEmpty(serialNumberSet))
            {
                return null;
            }
            string[] serialNumList = serialNumberSet.Split(new Char[] { ';' });
            List<Signal> rtnSignalList = new List<Signal>();

            foreach (string serialNum in serialNumList)
            {
                Signal signal;
                signal = source.Find(delegate(Signal F) { return F.GetSerialNumber() == serialNum; });

                if (null != signal)
                {
                    rtnSignalList.Add(signal);
                }
            }

            return rtnSignalList.ToArray();
        }

        /// <summary>
        /// 返回各原始信号数据量中的最小值
        /// </summary>
        private long MinDataCount(List<Signal> source)
        {
            // Shortest total data count among all source signals; Min throws on an empty list,
            // which Execute and DealData rule out beforehand.
            return source.Select(i => i.GetTotalDataCount()).Min();
        }

        /// <summary>
        /// 读取信号数据
        /// </summary>
        float[][] ReadData(Signal[] signal, long count)
        {
            // Null or empty input yields null; otherwise one entry per signal, null where that
            // signal is null.
            if (null == signal || 0 == signal.Length)
            {
                return null;
            }
            float[][] rtnData = new float[signal.Length][];

            for (int i = 0; i < signal.Length; i++)
            {
                rtnData[i] = ReadData(signal[i], count);
            }

            return rtnData;
        }


        float[] ReadData(Signal signal, long count)
        {
            if (null == signal)
            {
                return null;
            }
            float[] temp = null;
            float[] left = null;
            // Reads count samples from position 0 of the last instant and returns only the left
            // buffer; the other output is discarded.
            signal.ReadSerialDataFromFile(signal.GetInstantCount() - 1, 0, count, ref left, ref temp, false);
            return left;
        }

        #endregion

    }
}
