/*
 * Produces one demonstration octave signal whose band values are derived from the band indices 0,
 * 1, 2 and so on, and stores it in a single .oct file. The host calls InitOutputFiles for the one
 * file, InitOutputSignals to add the DEMO signal at destination[0], and CreateOrOpenFile to bind
 * it and write or read its header. It then calls Execute to compute and save the data. Every
 * method addresses files[0] and destination[0], so it relies on that layout.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

namespace Algorithm
{
    /// <summary>
    /// 简单的声功率演示算法，倍频程各频带数据取其序号
    /// </summary>
    public class SimpleDemoAlgoImpl : ISubAlgorithm
    {
        /// <summary>
        /// Suffix of the single output file, and the name given to its signal both in
        /// InitOutputSignals and in CreateOctaveSignal.
        /// </summary>
        private const string octFileSuffix = ".oct";
        private const string octSignalName = "DEMO";

        #region ISubAlgorithm 成员

        public void InitOutputFiles(string fileName, SPWGroupParameters parameters, ref SourceDataOperator[] files)
        {
            // One file with a 4096-byte header area serves the single output signal.
            int fileCount = 1;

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
            // The type is appended without checking, so a list that already holds 112 gets a
            // second entry.
            signalTypes.Add(112);

            //描述功率声压级
            Signal sigpw = new SoundPowerOctSignal();
            destination.Add(sigpw);
            sigpw.ChangeSignalName(octSignalName);
        }

        public bool Execute(List<Signal> source, List<Signal> destination, SourceDataOperator[] files,
            SPWGroupParameters parameters, float sampleFreq, ref string msg)
        {
            //根据频程系数确定倍频程中心频率值
            float[] octDatas0 = new float[parameters.OctaveParameters.m_CenterFreqNum];
            // Band values start as their indices, e.g. 4 bands give {0, 1, 2, 3}, and
            // GetOctaveYValue maps them into the float array sized by the band count.
            double[] octDatas = new double[octDatas0.Length];
            for (int i = 0; i < octDatas.Length; i++)
            {
                octDatas[i] = i;
            }
            AcousticsConst.GetOctaveYValue(octDatas, (int)parameters.OctaveParameters.m_OctaveType, parameters.OctaveParameters.m_StartPos, parameters.OctaveParameters.m_CenterFreqNum, octDatas0);

            // No input checks are made: destination[0] must be the SoundPowerOctSignal from
            // InitOutputSignals and files[0] must be open; the result is always true.
            SoundPowerOctSignal signal = destination[0] as SoundPowerOctSignal;
            DealOcataveData(signal, 0, 0, octDatas0, files[0], parameters);
            return true;
        }


        /// <summary>
        /// 保存数据到内存和文件中
        /// </summary>
        void DealOcataveData(SoundPowerOctSignal signal, int nInstantIndex, int nBlockIndex,
            float[] octData, SourceDataOperator file, SPWGroupParameters parameters)
        {
            // Attributes get a fresh copy of the octave parameters and one x value is computed per
            // band. The data then goes to the signal's buffer at the index for the given instant
            // and block, and to the file only when the signal stores data.
            signal.GetOctaveAttri().m_AlgParam = parameters.OctaveParameters.Clone();
            float[] xData = null;
            signal.CalXData(0, octData.Length, ref xData);
            int index = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            signal.SaveBlockDataToBuffer(index, octData.Length, octData, xData, false, false);

            if (signal.IsStoreData())
            {
                int octDataLen = octData.Length;
                file.SaveBlockData(index, octData, octDataLen, 0);
            }
        }

        #endregion

        #region ISubAlgorithm 成员


        public void CreateOrOpenFile(string strDir, bool bCreate, SPWGroupParameters parameters, string fileName,
            List<Signal> destination, SourceDataOperator[] files, CDataCollect dataCollect, int instantBlockSize, float sampleFreq)
        {
            CreateOrOpenOctaveFile(strDir, bCreate, parameters, fileName, destination[0], files[0], dataCollect, instantBlockSize, sampleFreq);
        }

        void CreateOrOpenOctaveFile(string strDir, bool bCreate, SPWGroupParameters parameters,
                                    string fileName, Signal destination,
                                    SourceDataOperator file, CDataCollect dataCollect, int instantBlockSize,
                                    float sampleFreq)
        {

            SoundPowerOctSignal signal = destination as SoundPowerOctSignal;
            // Binds the signal to the file before opening it; a block holds one float per band,
            // and the share count is 1 for the file's single signal.
            signal.SetDataOperator(file);
            int fileSize = parameters.OctaveParameters.m_CenterFreqNum * sizeof(float);
            file.SetParam(dataCollect, fileSize, instantBlockSize, sampleFreq, 1, 0);
            file.OpenFile(strDir, fileName, octFileSuffix, bCreate, false, true);
            // Creating writes the header; opening an existing file reads it back into the signal.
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
            // Writes the info record at offset 0 and the signal header directly after it.
            FileHeadInfo info = new FileHeadInfo();
            info.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(_Signal.GetHeaderType()), bCorectSaveFlag);
            byte[] headinfo = ObjectBytesMutualConvert.ObjectToBytes(info);
            _File.WriteHeadData(0, headinfo, 0, headinfo.Length);
            byte[] bytesheader = ObjectBytesMutualConvert.ObjectToBytes(_Signal.GetHeader());
            _File.WriteHeadData(headinfo.Length, bytesheader, 0, bytesheader.Length);
        }

        void ReadOctaveFileHeader(Signal signal, SourceDataOperator file)
        {
            // Signals that store no data are left alone. Any short read stops without changing the
            // header, and the signal header is read only if the info record's flag is correct.
            if (null == signal || false == signal.IsStoreData())
            {
                return;
            }
            FileHeadInfo info = new FileHeadInfo();
            int readLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] buffer = new byte[readLen];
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

        #endregion

        #region ISubAlgorithm 成员

        public void InitAttriAndHeader(Signal signal, SPWGroupParameters parameters)
        {
            // Signals of other types are ignored.
            SoundPowerOctSignal _signal = signal as SoundPowerOctSignal;
            if (null == _signal)
            {
                return;
            }

            OctaveAttri _Attri = _signal.GetOctaveAttri();
            _Attri.m_AlgParam = parameters.OctaveParameters.Clone();
            // The cloned parameters keep the band count of the parameters, which Execute also sizes
            // its data from.
            OctaveHeader _Header = _signal.GetOctaveHeader();
            _Header.UpdateHeader(_Attri);
            _signal.SetAnalysisBlockSize(1024);
        }


        public Signal CreateSignal(int type, SPWGroupParameters parameters, string fileName)
        {
            Signal signal = null;
            // Only type 112 yields a signal; any other type gives null.
            switch (type)
            {
                case 112:
                    {
                        signal = CreateOctaveSignal(null, parameters, fileName);
                    }
                    break;
            }
            return signal;
        }

        /// <summary>
        /// 倍频程信号
        /// </summary>
        /// <param name="sourcesignal">源信号，可为空</param>
        /// <param name="parameters">参数设置</param>
        /// <param name="fileName">文件名</param>
        /// <returns>创建的倍频程信号</returns>
        private SoundPowerOctSignal CreateOctaveSignal(Signal sourcesignal, SPWGroupParameters parameters, string fileName)
        {
            SoundPowerOctSignal signal = new SoundPowerOctSignal();
            signal.ChangeSignalName(octSignalName);

            // Without a source signal, InitSignal and the max/min setup are skipped; CreateSignal
            // always passes null.
            if (null != sourcesignal)
            {
                signal.InitSignal(sourcesignal);
                signal.ChangeMaxMinValue(0, sourcesignal.GetMaxCoordValue());
            }

            InitAttriAndHeader(signal, parameters);

            return signal;
        }
        #endregion

    }
}
