/*
 * Runs the discrete sound-power test. It creates two output files and five output signals: four
 * judgement signals, F1 to F4, which all share files[0], and one band-level Lw signal on files[1].
 * CreateOrOpenFile binds those signals to the files and then writes or reads their headers.
 * Execute picks measured and background channels out of the source signals by serial number and
 * reads them to a common length. It computes Lw and F1–F4 through AcousticsFunc, reduces each
 * result to per-band values, and saves them to the files. It also rebuilds parameters.FJudgeRows
 * as one row per band, with the correction C and the measurement point count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Algorithm;
using ObdeVio;
using ZalneBex;

namespace CommonControl
{
    /// <summary>
    /// 声功率离散测试等分析
    /// </summary>
    public class SIDiscretedAlgoImpl : ISubAlgorithm
    {
        /// <summary>
        /// 声功率后缀
        /// </summary>
        private string[] fileExt = new string[] {
            ".soundPowerJudge",  // 声功率判定
            ".soundPowerOct" //声功率二阶滤波频谱
        };

        /// <summary>
        /// 初始化输出文件
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="parameters">声功率计算参数</param>
        /// <param name="files">要初始化文件</param>
        public void InitOutputFiles(string fileName, SPWGroupParameters parameters, ref SourceDataOperator[] files)
        {
            // The count is fixed at two to match fileExt. Index 0 holds the judgement signals and
            // index 1 holds Lw, and CreateOrOpenFile and SaveSignalData rely on those indices.
            int fileCount = 2;
            // The array is assigned through ref, so the caller's variable ends up pointing at this
            // new two-element array.
            files = new SourceDataOperator[fileCount];
            for (int i = 0; i < fileCount; ++i)
            {
                files[i] = new SourceDataOperator();
                // 设置参数写入起始写入文件头的固定大小
                files[i].SetFileHeadSize(4096);
            }
        }

        /// <summary>
        /// 初始化输出信号
        /// </summary>
        /// <param name="source">Signal信号源集合</param>
        /// <param name="signalTypes">信号类型</param>
        /// <param name="destination">Signal信号目标集合</param>
        /// <param name="fileName">文件名称</param>
        /// <param name="parameters">声功率计算参数</param>
        public void InitOutputSignals(List<Signal> source,
            List<int> signalTypes,
            List<Signal> destination,
            string fileName,
            SPWGroupParameters parameters)
        {
            // Type 115 marks judgement signals and 112 marks the octave Lw signal, the same ids
            // used by GetAllJudgeSignals, GetOctaveSignal and CreateSignal. The Contains checks
            // stop repeated calls from adding duplicate ids.
            if (!signalTypes.Contains(115))
            {
                signalTypes.Add(115);
            }

            if (!signalTypes.Contains(112))
            {
                signalTypes.Add(112);
            }

            // Judgement data types 0 to 3 are paired with names F1 to F4, and GetJudgeSignal finds
            // each signal by this value when saving. F1 is added first, and DealData builds the x
            // axis from destination[0], so that is F1 only when destination starts out empty.
            SoundPowerFJudgeSignal f1 = new SoundPowerFJudgeSignal();
            f1.SetSoundPowerJudgeDataType(0);
            f1.ChangeSignalName("F1");
            destination.Add(f1);

            SoundPowerFJudgeSignal f2 = new SoundPowerFJudgeSignal();
            f2.SetSoundPowerJudgeDataType(1);
            f2.ChangeSignalName("F2");
            destination.Add(f2);

            SoundPowerFJudgeSignal f3 = new SoundPowerFJudgeSignal();
            f3.SetSoundPowerJudgeDataType(2);
            f3.ChangeSignalName("F3");
            destination.Add(f3);

            SoundPowerFJudgeSignal f4 = new SoundPowerFJudgeSignal();
            f4.SetSoundPowerJudgeDataType(3);
            f4.ChangeSignalName("F4");
            destination.Add(f4);

            // Lw uses octave data type 0. GetOctaveSignal returns the first type-112 signal it
            // finds, so one Lw signal is expected.
            SoundPowerOctSignal lw = new SoundPowerOctSignal();
            lw.SetSoundPowerOctaveDataType(0);
            lw.ChangeSignalName("Lw");
            destination.Add(lw);
        }

        /// <summary>
        /// 执行具体声功率离散测试
        /// </summary>
        /// <param name="source">Signal信号源集合</param>
        /// <param name="destination">Signal信号目标集合</param>
        /// <param name="files">文件</param>
        /// <param name="parameters">声功率计算参数</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="msg">返回值描述</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool Execute(List<Signal> source, 
            List<Signal> destination,
            SourceDataOperator[] files,
            SPWGroupParameters parameters,
            float sampleFreq, 
            ref string msg)
        {
            // Empty lists are rejected here because DealData re-checks only the source list and
            // then reads destination[0] directly.
            if (source == null || source.Count == 0 || destination == null || destination.Count == 0)
            {
                return false;
            }

            // DealData
            return DealData(source, destination, files, parameters, sampleFreq, ref msg);
        }

        /// <summary>
        /// 获取判定数据信号(U）
        /// </summary>
        /// <param name="destination">目标信号集合</param>
        /// <param name="dataType">判定量的类型</param>
        /// <returns>SoundPowerFJudgeSignal信息</returns>
        private SoundPowerFJudgeSignal GetJudgeSignal(List<Signal> destination, int dataType)
        {
            // The result stays null if no judgement signal has this data type. If several match,
            // the first in destination order wins.
            SoundPowerFJudgeSignal findSignal = null;
            List<SoundPowerFJudgeSignal> allJudgeSignals = GetAllJudgeSignals(destination);
            foreach (SoundPowerFJudgeSignal item in allJudgeSignals)
            {
                if (item.GetSoundPowerJudgeDataType() == dataType)
                {
                    findSignal = item;
                    break;
                }
            }
            return findSignal;
        }

        /// <summary>
        /// 获取判定数据信号集合
        /// </summary>
        /// <param name="destination"></param>
        /// <returns></returns>
        private List<SoundPowerFJudgeSignal> GetAllJudgeSignals(List<Signal> destination)
        {
            List<SoundPowerFJudgeSignal> judgeSignalContainer = new List<SoundPowerFJudgeSignal>();
            foreach (Signal item in destination)
            {
                // Signals are selected by type id 115, not by their runtime class, and the cast
                // result is added as is.
                if (item.GetSignalType() == 115)
                {
                    judgeSignalContainer.Add(item as SoundPowerFJudgeSignal);
                }
            }
            return judgeSignalContainer;
        }

        /// <summary>
        /// 获取二阶滤波数据信号（LW)
        /// </summary>
        /// <param name="destination">目标信号集合</param>
        /// <returns>SoundPowerOctSignal信息</returns>
        private SoundPowerOctSignal GetOctaveSignal(List<Signal> destination)
        {
            SoundPowerOctSignal findSignal = null;
            foreach (Signal item in destination)
            {
                // The search stops at the first type-112 signal.
                if (item.GetSignalType() == 112)
                {
                    findSignal = item as SoundPowerOctSignal;
                    break;
                }
            }
            return findSignal;
        }

        /// <summary>
        /// 新建或者打开声功率离散测试文件
        /// </summary>
        /// <param name="strDir">文件目录</param>
        /// <param name="bCreate">新建或者打开（true：新建；false：打开）</param>
        /// <param name="parameters">参数</param>
        /// <param name="fileName">文件名称</param>
        /// <param name="destination">目标信号集合</param>
        /// <param name="files">文件对象</param>
        /// <param name="dataCollect">数据采集对象</param>
        /// <param name="instantBlockSize">瞬时值数据块的大小</param>
        /// <param name="sampleFreq">采样频率</param>
        public void CreateOrOpenFile(string strDir,
                        bool bCreate,
                        SPWGroupParameters parameters,
                        string fileName,
                        List<Signal> destination,
                        SourceDataOperator[] files,
                        CDataCollect dataCollect,
                        int instantBlockSize,
                        float sampleFreq)
        {
            // 获取第一判定信号的文件操作对象
            List<SoundPowerFJudgeSignal> allJudgeSignal = GetAllJudgeSignals(destination);
            // All judgement signals point to the same operator, files[0], but only
            // allJudgeSignal[0] has its header written or read. A shareCount of 4 is passed on to
            // SetParam, matching the four judgement signals that share the file.
            if (allJudgeSignal.Count > 0)
            {
                SourceDataOperator file = files[0];
                foreach (SoundPowerFJudgeSignal item in allJudgeSignal)
                {
                    item.SetDataOperator(file);
                }

                // 第一判定量
                CreateOrOpenOctaveFile(strDir,
                    bCreate,
                    parameters,
                    fileName,
                    fileExt[0],
                    allJudgeSignal[0],
                    file,
                    dataCollect,
                    instantBlockSize,
                    sampleFreq,
                    4);
            }

            // Lw
            SoundPowerOctSignal octSignal = GetOctaveSignal(destination);
            // The Lw file is set up on files[1] with the default shareCount of 1.
            if (octSignal != null)
            {
                SourceDataOperator file = files[1];
                octSignal.SetDataOperator(file);

                CreateOrOpenOctaveFile(strDir,
                    bCreate,
                    parameters,
                    fileName,
                    fileExt[1],
                    octSignal,
                    file,
                    dataCollect,
                    instantBlockSize,
                    sampleFreq);
            }
        }

        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="type">信号类型</param>
        /// <param name="parameters">声功率参数</param>
        /// <param name="fileName">文件名称</param>
        /// <returns>成功返回,失败返回null</returns>
        public Signal CreateSignal(int type, SPWGroupParameters parameters, string fileName)
        {
            // Types other than 115 and 112 return null and are not initialised. The matched types
            // get their octave parameters through InitAttriAndHeader.
            Signal signal = null;
            switch (type)
            {
                case 115: 
                    signal = new SoundPowerFJudgeSignal();
                    break;
                case 112: 
                    signal = new SoundPowerOctSignal();
                    break;
            }

            if (signal != null)
            {
                InitAttriAndHeader(signal, parameters);
            }

            return signal;
        }

        /// <summary>
        /// 创建二阶滤波数据;
        /// </summary>
        /// <param name="strDir">文件目录</param>
        /// <param name="bCreate">新建或者打开（true：新建；false：打开）</param>
        /// <param name="parameters">声功率参数</param>
        /// <param name="fileName">文件名称</param>
        /// <param name="fileSuffix">文件后缀</param>
        /// <param name="destination">目标信号</param>
        /// <param name="file">数据临时文件</param>
        /// <param name="dataCollect">数据采集对象</param>
        /// <param name="instantBlockSize">瞬时值数据块的大小</param>
        /// <param name="sampleFreq">采样频率</param>
        private void CreateOrOpenOctaveFile(string strDir,
            bool bCreate,
            SPWGroupParameters parameters,
            string fileName,
            string fileSuffix,
            Signal destination,
            SourceDataOperator file,
            CDataCollect dataCollect,
            int instantBlockSize,
            float sampleFreq,
            int shareCount = 1)
        {
            // Each data item takes 4 bytes per centre frequency. For example, m_CenterFreqNum = 10
            // gives 40 bytes per item.
            int dataItemSize = 4 * parameters.OctaveParameters.m_CenterFreqNum;
            // Parameters are set before OpenFile, so the operator already knows its item size and
            // sample rate when the file opens.
            file.SetParam(dataCollect, dataItemSize, instantBlockSize, sampleFreq, shareCount, 0);
            file.OpenFile(strDir, fileName, fileSuffix, bCreate, false, true);

            // 如果新建文件
            if (bCreate)
            {
                // A new file gets a fresh header with flag 0. An existing file has its stored
                // header read back into the signal instead.
                SaveOctaveFileHeader(0, destination, file);
            }
            else
            {
                ReadOctaveFileHeader(destination, file);
            }
        }

        #region 保存和读取参数信息

        /// <summary>
        /// 保存同步值文件头信息（FileHeadInfo和信号头）
        /// </summary>
        /// <param name="bCorectSaveFlag">是否正常保存的标志</param>
        /// <param name="_Signal">信号</param>
        /// <param name="_File">文件</param>
        private void SaveOctaveFileHeader(int bCorectSaveFlag, Signal _Signal, SourceDataOperator _File)
        {
            // 写入FileHeadInfo
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            // One signal header is recorded. Its size is the marshalled size of the signal's
            // header type, and the flag comes from the caller.
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(_Signal.GetHeaderType()), bCorectSaveFlag);
            byte[] bytesFileHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            _File.WriteHeadData(
                0,
                bytesFileHeadInfo,
                0,
                bytesFileHeadInfo.Length);

            // 写入具体的信号头
            byte[] bytesSignalHead = ObjectBytesMutualConvert.ObjectToBytes(_Signal.GetHeader());
            // The signal header is written directly after the FileHeadInfo bytes.
            // ReadOctaveFileHeader reads it back at GetHeadInfoSize(), so the two offsets must
            // agree.
            _File.WriteHeadData(
                bytesFileHeadInfo.Length,
                bytesSignalHead,
                0,
                bytesSignalHead.Length);
        }

        /// <summary>
        /// 读取SourceDataOperator文件头，并更新信号头
        /// </summary>
        /// <param name="signal">信号</param>
        /// <param name="file">文件对象指针</param>
        private void ReadOctaveFileHeader(Signal signal, SourceDataOperator file)
        {
            // Signals that do not store data keep their current in-memory header.
            if (signal == null || !signal.IsStoreData())
            {
                return;
            }

            int fileHeadInfoSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] byteFileHeadInfo = new byte[fileHeadInfoSize];

            // 读取文件信息头
            int readBytes = file.ReadHeadData(byteFileHeadInfo, 0, byteFileHeadInfo.Length);
            // A short read leaves the header unchanged, and no error is reported to the caller.
            if (readBytes != fileHeadInfoSize)
            {
                return ;
            }

            // 获取文件信息头
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            // Because the conversion uses as, a failed conversion gives null. Together with the
            // flag check below, that skips the signal-header read without throwing.
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(byteFileHeadInfo, 0, byteFileHeadInfo.Length, fileHeadInfo.GetType()) as FileHeadInfo;

            // 判断正确性
            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
            {
                // The buffer length comes from the size recorded in the file, not from the current
                // header type's size.
                byte[] byteSignalHeader = new byte[fileHeadInfo.GetSignalHeaderSize()];
                readBytes = file.ReadHeadData(byteSignalHeader, fileHeadInfo.GetHeadInfoSize(), byteSignalHeader.Length);
                if (readBytes != byteSignalHeader.Length)
                {
                    return;
                }
                
                // This is a direct cast rather than as, so an object of another type throws
                // InvalidCastException instead of being skipped.
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(byteSignalHeader, 0, byteSignalHeader.Length, signal.GetHeaderType());
                signal.SetHeader(header);
            }
        }

        #endregion

        #region 初始化信号属性和头

        /// <summary>
        /// 初始化属性和头部信息
        /// </summary>
        /// <param name="signal">信号</param>
        /// <param name="parameters">声功率计算参数</param>
        public void InitAttriAndHeader(Signal signal, SPWGroupParameters parameters)
        {
            // Only OctaveSignal instances receive the group parameters. Any other type just has
            // its type name written to the console.
            if (signal is OctaveSignal)
            {
                OctaveSignal octaveSignal = signal as OctaveSignal;
                OctaveAttri octaveAttri = octaveSignal.GetOctaveAttri();
                // The octave parameters must be assigned to the attribute before UpdateHeader, so
                // the header reflects them.
                octaveAttri.m_AlgParam = parameters.OctaveParameters.Clone();

                OctaveHeader octaveHeader = octaveSignal.GetOctaveHeader();
                octaveHeader.UpdateHeader(octaveAttri);

                // The analysis block size is fixed at 1024 and does not follow
                // parameters.AnlysisBlockSize.
                signal.SetAnalysisBlockSize(1024);
            }
            else
            {
                Console.WriteLine(signal.GetType().ToString());
            }
        }

        #endregion

        /// <summary>
        /// 处理分析数据
        /// </summary>
        /// <param name="source">源壳集合</param>
        /// <param name="destination">目标集合</param>
        /// <param name="files">文件</param>
        /// <param name="paramters">声功率参数</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="msg">如果分析失败，此值返回错误信息</param>
        /// <returns>成功返回true；失败返回false</returns>
        private bool DealData(List<Signal> source,
            List<Signal> destination,
            SourceDataOperator[] files,
            SPWGroupParameters paramters,
            float sampleFreq,
            ref string msg)
        {
            // Message 8211 reports missing input. Message 8212, used below, reports failed reading
            // or calculation.
            if (source == null || source.Count == 0 || paramters == null)
            {
                msg = MultiLanguage.GetText(8211);
                return false;
            }

            // 获取待处理信号
            Signal[] aWantedArray = FindSignal(source, paramters.SerialNumberSet);
            Signal[] bWantedArray = FindSignal(source, paramters.BackgroudNoiseSet);

            // 以最小数据个数进行处理
            Int64 minCount = MinDataCount(source);

            // 获得处理数据源
            float[][] aSignalData = ReadData(aWantedArray, minCount); // SA
            float[][] bSignalData = ReadData(bWantedArray, minCount); // SB
            if (aSignalData == null || bSignalData == null)
            {
                msg = MultiLanguage.GetText(8212);
                return false;
            }

            // 计算LW（声功率级）
            float[] lw = CalLW(paramters, sampleFreq, aSignalData, bSignalData);

            // 计算判定量F1......F4
            float[] f1 = CalF1(paramters, sampleFreq, aSignalData, bSignalData);
            float[] f2 = CalF2(paramters, sampleFreq, aSignalData, bSignalData);
            float[] f3 = CalF3(paramters, sampleFreq, aSignalData, bSignalData);
            float[] f4 = CalF4(paramters, sampleFreq, aSignalData, bSignalData);

            // 计算谐波频率轴
            float[] xData = null;
            // The x axis covers f1.Length points, which is m_CenterFreqNum after CombinData. It is
            // computed by destination[0].
            if (f1 != null)
            {
                destination[0].CalXData(0, f1.Length, ref xData);
            }

            // 计算声功率修正量C
            float[] cValue = null;
            // C is taken per band from the octave type, that band's x value and the weighting
            // type. For example, 10 bands give 10 C values.
            if (xData != null && xData.Length > 0)
            {
                cValue = new float[xData.Length];
                for (int i = 0; i < xData.Length; i++)
                {
                    cValue[i] = AcousticsConst.GetCValue(
                        paramters.OctaveParameters.m_OctaveType,
                        xData[i],
                        paramters.OctaveParameters.m_WeightType);
                }
            }

            // 判断处理的正确性
            int pointCount = GetPointCount(paramters);
            if (lw == null || f1 == null || f2 == null || f3 == null || f4 == null || xData == null || cValue == null)
            {
                msg = MultiLanguage.GetText(8212);
                return false;
            }

            // The signals and files are written first, then FJudgeRows is rebuilt. msg is cleared
            // only on success.
            SaveSignalData(paramters, destination, files, pointCount, lw, xData, cValue, f1, f2, f3, f4);
            msg = string.Empty;
            return true;
        }
        
        /// <summary>
        /// 计算声压
        /// </summary>
        /// <param name="paramters">声功率计算参数</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="aSignalData">SA信号源</param>
        /// <param name="bSignalData">SB信号源</param>
        /// <returns>声功率级Lw，返回null计算失败</returns>
        private float[] CalLW(SPWGroupParameters paramters, float sampleFreq, float[][] aSignalData, float[][] bSignalData)
        {
            // Of the outputs of SWEbySI, only resultValuePressure is used for Lw. The area set
            // comes from SPWHelper, and IsPlusOnly is passed inverted.
            double[] areaSet = SPWHelper.GetAreaSet(paramters);
            bool[] valueArea = null;
            double[] resultValue = null;
            double[] resultValuePressure = null;
            double sw = 0;
            double resultDistance = 0;
            bool isSucess = AcousticsFunc.SWEbySI(
                aSignalData,
                bSignalData,
                paramters.InputItemsCount,
                sampleFreq,
                paramters.AnlysisBlockSize,
                paramters.Distance,
                areaSet,
                paramters.OctaveParameters.m_WindowParam.m_nWinType,
                paramters.OctaveParameters.m_Overlap,
                !paramters.IsPlusOnly,
                paramters.BasicSoundParameters.m_dbEnviroPressure,
                paramters.OctaveParameters.m_OctaveType,
                paramters.OctaveParameters.m_WeightType,
                paramters.OctaveParameters.m_OctaveLowIndex,
                paramters.OctaveParameters.m_OctaveHighIndex,
                out valueArea,
                out resultValue, 
                out resultValuePressure, 
                out sw, 
                out resultDistance);
            if (!isSucess)
            {
                return null;
            }
            // The raw result is reduced to one value per centre frequency, like F1–F4, so all
            // arrays line up by band.
            return CombinData(paramters, resultValuePressure);
        }

        /// <summary>
        /// 计算F1
        /// </summary>
        /// <param name="paramters">声功率计算参数</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="aSignalData">SA信号源</param>
        /// <param name="bSignalData">SB信号源</param>
        /// <returns>判定量F1，返回null计算失败</returns>
        private float[] CalF1(SPWGroupParameters paramters, float sampleFreq, float[][] aSignalData, float[][] bSignalData)
        {
            double[] resultValues = null;
            // F1 uses only the first measured and first background channel; DealData ensures
            // neither channel set is empty before calling this.
            bool isSucess = AcousticsFunc.CalcF1(aSignalData[0], bSignalData[0],
                paramters.BasicSoundParameters.m_fltBaseSoundStreng,
                paramters.OctaveParameters.m_OctaveType,
                paramters.Distance, sampleFreq, out resultValues);
            // Unlike F2 and F3, F1 uses only the base sound intensity value and not the base sound
            // pressure.
            if (!isSucess)
            {
                return null;
            }

            return CombinData(paramters, resultValues);
        }

        /// <summary>
        /// 计算F2
        /// </summary>
        /// <param name="paramters">声功率计算参数</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="aSignalData">SA信号源</param>
        /// <param name="bSignalData">SB信号源</param>
        /// <returns>判定量F2，返回null计算失败</returns>
        private float[] CalF2(SPWGroupParameters paramters, float sampleFreq, float[][] aSignalData, float[][] bSignalData)
        {
            double[] resultValues = null;
            // F2 and F3 pass identical arguments in the same order and differ only in the
            // AcousticsFunc routine they call.
            bool isSucess = AcousticsFunc.CalcF2(aSignalData, bSignalData,
                paramters.InputItemsCount, paramters.AnlysisBlockSize, sampleFreq,
                paramters.BasicSoundParameters.m_fltBaseSoundPress,
                paramters.BasicSoundParameters.m_fltBaseSoundStreng,
                paramters.OctaveParameters.m_OctaveType,
                paramters.Distance,
                out resultValues);
            if (!isSucess)
            {
                return null;
            }

            return CombinData(paramters, resultValues);
        }

        /// <summary>
        /// 计算F3
        /// </summary>
        /// <param name="paramters">声功率计算参数</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="aSignalData">SA信号源</param>
        /// <param name="bSignalData">SB信号源</param>
        /// <returns>判定量F3，返回null计算失败</returns>
        private float[] CalF3(SPWGroupParameters paramters, float sampleFreq, float[][] aSignalData, float[][] bSignalData)
        {
            double[] resultValues = null;
            bool isSucess = AcousticsFunc.CalcF3(aSignalData, bSignalData,
                paramters.InputItemsCount, paramters.AnlysisBlockSize, sampleFreq,
                paramters.BasicSoundParameters.m_fltBaseSoundPress, 
                paramters.BasicSoundParameters.m_fltBaseSoundStreng,
                paramters.OctaveParameters.m_OctaveType,
                paramters.Distance,
                out resultValues);
            if (!isSucess)
            {
                return null;
            }

            return CombinData(paramters, resultValues);
        }

        /// <summary>
        /// 计算F4
        /// </summary>
        /// <param name="paramters">声功率计算参数</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="aSignalData">SA信号源</param>
        /// <param name="bSignalData">SB信号源</param>
        /// <returns>判定量F4，返回null计算失败</returns>
        private float[] CalF4(SPWGroupParameters paramters, float sampleFreq, float[][] aSignalData, float[][] bSignalData)
        {
            double[] resultValues = null;
            // CalcF4 takes its arguments in a different order from F2 and F3: distance comes
            // before the base value, and sampleFreq comes after the octave type.
            bool isSucess = AcousticsFunc.CalcF4(
                aSignalData, bSignalData,
                paramters.InputItemsCount, paramters.AnlysisBlockSize,
                paramters.Distance, 
                paramters.BasicSoundParameters.m_fltBaseSoundStreng,
                paramters.OctaveParameters.m_OctaveType, sampleFreq,
                out resultValues);
            if (!isSucess)
            {
                return null;
            }

            return CombinData(paramters, resultValues);
        }
        
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="paramters">声功率计算参数</param>
        /// <param name="destination">目标信号集合</param>
        /// <param name="files">文件集合</param>
        /// <param name="pointCount">谐波数量</param>
        /// <param name="lw">Lw</param>
        /// <param name="xData">X轴数据</param>
        /// <param name="cData">C修正量</param>
        /// <param name="f1">F1判定量</param>
        /// <param name="f2">F2判定量</param>
        /// <param name="f3">F3判定量</param>
        /// <param name="f4">F4判定量</param>
        private void SaveSignalData(
            SPWGroupParameters paramters, 
            List<Signal> destination, 
            SourceDataOperator[] files, 
            int pointCount,
            float[] lw, 
            float[] xData, 
            float[] cData, 
            float[] f1, 
            float[] f2, 
            float[] f3, 
            float[] f4)
        {
            
            // F1
            SPWHelper.DealSoundPowerData(GetJudgeSignal(destination, 0), 
                0, 
                0,
                f1, 
                files[0], 
                paramters);

            // F2
            SPWHelper.DealSoundPowerData(GetJudgeSignal(destination, 1),
                0,
                0,
                f2,
                files[0],
                paramters);

            // F3
            SPWHelper.DealSoundPowerData(GetJudgeSignal(destination, 2),
                 0,
                 0,
                f3,
                files[0],
                paramters);

            // F4
            SPWHelper.DealSoundPowerData(GetJudgeSignal(destination, 3),
                 0,
                 0,
                f4,
                files[0],
                paramters);
            
            // Lw
            SPWHelper.DealSoundPowerData(GetOctaveSignal(destination),
                 0,
                 0,
                lw,
                files[1],
                paramters);

            // Rows are cleared first, so each run replaces the previous table. The loop stops at
            // the shortest array. For example, 10 bands in every array but 9 x values gives 9
            // rows.
            paramters.FJudgeRows.Clear();
            for (int i = 0; i < xData.Length && i < cData.Length && i < f1.Length && i < f2.Length && i < f3.Length && i < f4.Length && i < lw.Length; ++i)
            {
                paramters.FJudgeRows.Add(new DiscretedData(xData[i], f1[i], f2[i], f3[i], f4[i], lw[i], pointCount, cData[i]));
            }
        }

        /// <summary>
        /// 从C++数组获取声功率数据列
        /// </summary>
        /// <param name="paramters">声功率计算参数</param>
        /// <param name="sourceData">C++数组</param>
        /// <returns>声功率数据列</returns>
        private float[] CombinData(SPWGroupParameters paramters, double[] sourceData)
        {
            // The output length is always m_CenterFreqNum. GetOctaveYValue fills it from
            // sourceData, starting at m_StartPos, according to the octave type.
            float[] groupData = new float[paramters.OctaveParameters.m_CenterFreqNum];
            AcousticsConst.GetOctaveYValue(sourceData,
                (int)paramters.OctaveParameters.m_OctaveType,
                paramters.OctaveParameters.m_StartPos,
                paramters.OctaveParameters.m_CenterFreqNum,
                groupData);

            return groupData;
        }

        /// <summary>
        /// 从信号集合中获取给的编号信号,多个用‘；’分割
        /// </summary>
        /// <param name="source">信号容器</param>
        /// <param name="serialNumberSet">多编号用‘；’分割</param>
        /// <returns>演技获取到的信号</returns>
        private Signal[] FindSignal(List<Signal> source, string serialNumberSet)
        {
            // A null result here makes ReadData return null, which DealData reports as failure
            // 8212.
            if (source == null || source.Count == 0 || string.IsNullOrEmpty(serialNumberSet))
            {
                return null;
            }
            // Entries are not trimmed and empty entries are kept. For example, "A;B;C" where C
            // does not exist gives [A, B], and "A; B" looks for " B". A repeated number yields the
            // same signal twice.
            string[] serialNumberArray = serialNumberSet.Split(';');
            List<Signal> result = new List<Signal>();
            foreach (string item in serialNumberArray)
            {
                // Find returns the first source signal with that serial number.
                Signal signal = source.Find(F => F.GetSerialNumber() == item);
                if (signal != null)
                {
                    result.Add(signal);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// 瞬时信号总点数
        /// </summary>
        /// <param name="source">瞬时信号总点数</param>
        /// <returns>相同件瞬时信号总点数</returns>
        private Int64 MinDataCount(List<Signal> source)
        {
            // This is the smallest total data count across the list. Min throws on an empty list,
            // and DealData guards against that first.
            return source.Select(i => i.GetTotalDataCount()).Min();
        }

        /// <summary>
        /// 读取瞬时信号指定点数
        /// </summary>
        /// <param name="signal">瞬时信号</param>
        /// <param name="count">点数</param>
        /// <returns></returns>
        private float[][] ReadData(Signal[] signal, Int64 count)
        {
            if (signal == null || signal.Length == 0)
            {
                return null;
            }
            // There is one buffer per signal, each holding at most count points, in the same order
            // as the signal array.
            float[][] buffer = new float[signal.Length][];
            for (int i = 0; i < signal.Length; i++)
            {
                buffer[i] = ReadData(signal[i], count);
            }
            return buffer;
        }

        /// <summary>
        /// 读取瞬时信号指定点数
        /// </summary>
        /// <param name="signal">瞬时信号</param>
        /// <param name="count">点数</param>
        /// <returns></returns>
        private float[] ReadData(Signal signal, Int64 count)
        {
            if (signal == null)
            {
                return null;
            }
            float[] result = null;
            float[] yData = null;
            // Points are read from the last instant record, starting at point 0, and only the y
            // values are returned.
            signal.ReadSerialDataFromFile(signal.GetInstantCount() - 1, 0, count, ref yData, ref result, false);
            return yData;
        }

        /// <summary>
        /// 获取点数
        /// </summary>
        /// <param name="parameters">声功率算参数</param>
        /// <returns>点数</returns>
        private int GetPointCount(SPWGroupParameters parameters)
        {
            // Surface or path ids other than 17, 16 and 1 give a count of 0.
            int pointCount = 0;

            //  添加对自定义控制的处理。测量点数 = 自定义面边数 + 自定义路径的点数
            switch (parameters.SurfaceOrPathID)
            {
                // For ids 17 and 16, the count is the sum of the custom path points or of the five
                // custom surface counts. For id 1, it is the number of input channels.
                case 17:  // SoundPowerParameters.NAME_CUSTOMIZE_PATH
                    int[] pathPoints = SPWHelper.GetSelfDefiePointCount(parameters);
                    foreach (int item in pathPoints)
                    {
                        pointCount += item;
                    }
                    break;
                case 16: // SoundPowerParameters.NAME_CUSTOMIZE_ENVELOPE
                    pointCount += parameters.Count1Of5;
                    pointCount += parameters.Count2Of5; 
                    pointCount += parameters.Count3Of5;
                    pointCount += parameters.Count4Of5;  
                    pointCount += parameters.Count5Of5;
                    break;
                case 1:  // SoundPowerParameters.NAME_FREE_SURRFACE
                    pointCount += parameters.InputItemsCount;
                    break;
            }

            return pointCount;
        }
    }
}
