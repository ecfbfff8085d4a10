/*
 * Exports each selected signal over the chosen time range to its own mono 24-bit PCM WAV file in
 * the target folder. Save copies the export settings from the DataExport object and hands off to
 * SaveData, which picks an unused file name for each signal and calls OutSignalData. OutSignalData
 * opens the file and writes a header with zero sizes. It then reads the signal in chunks sized by
 * CalPerChRead, converts each chunk to 3-byte samples and appends it, and RecStop patches the
 * sizes and closes the stream. The stream, the writer and the byte count live in fields, so only
 * one file is open at a time and CreateSoundFile must run before writeData and RecStop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Algorithm;
using ExportDataPlugin;
using ExportDatas.Source.DataExport;
using ExportDatas.Source.PickData;
using ObdeVio;

namespace ExportDatas
{
    class WavSave : Save
    {
        WaveFormat mWavFormat;
        System.IO.FileStream mWaveFile = null;
        System.IO.BinaryWriter mWriter = null;
        /// <summary>
        /// Counts bytes, not samples, appended to the data chunk; it is reset per file and RecStop
        /// writes it into the header.
        /// </summary>
        int mSampleCount = 0;
        protected bool m_IsFirst = true;

        public WavSave()
        {
            
        }

        /// <summary>
        /// Returns 2 when there are no signals, otherwise the result of SaveData: 0 on completion
        /// or error, 4 when cancelled.
        /// </summary>
        public int Save(DataExport dataExport, StrList fns = null)
        {
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;

            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam, dataExport.m_BaseControl, dataExport.m_Signals);

            m_PickData = new PickData(dataExport.m_ExportParam);
            if (m_Signals.Count <= 0)
            {
                return 2;
            }
            // Point count estimated from the first signal's rate for all signals, e.g. 1000 Hz
            // over 10 s gives 10001; with 60 signals that is 600060, above the threshold, so the
            // progress bar is shown.
            long nEndPos = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (this.m_EndTime - this.m_StartTime)) + 1;
            if (m_SignalCount * nEndPos > 500000)
            {
                ProgressBarUtil.StartProcessBar();
            }

            m_IsFirst = true;
            return SaveData();
        }

        /// <summary>
        /// The query interface is stored only when the control implements it, and the short name
        /// only when a control is given; otherwise both fields keep their previous values.
        /// </summary>
        protected void InitParams(ExportParam exportParam, ExportUserSelTmpParam exportUserSelTmpParam, ViewControl.CommonControl baseControl, List<Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;
            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;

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
        /// 保存数据
        /// </summary>
        protected int SaveData()
        {
            if (m_Signals.Count == 0)
            {
                return 0;
            }
            int nReturn = 0;
            

            try
            {
                //WAV数据统一固定为24位，避免不同组通道导出时wav位数不一样

                System.Collections.Generic.List<Channel.ChannelGroup> channelGrouplist = new List<Channel.ChannelGroup>();
                Common.IRunEx loRun = m_Project.GetActiveIRun() as Common.IRunEx;
                if (loRun != null)
                {
                    channelGrouplist = loRun.GetChannelGroupManage().GetAllChannelGroup();
                }
                // No active run or no channel groups ends the export with 0 and writes no files.
                if (channelGrouplist.Count == 0)
                {
                    return 0;
                }
                // The AD bit width of the first channel group is applied to every exported signal.
                int nADBits = channelGrouplist[0].GetADBits();


                int nSigIndex = 0;
                for (nSigIndex = 0; nSigIndex < m_Signals.Count; nSigIndex++)
                {
                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        nReturn = 4;
                        break;
                    }

                    // The percentage counts finished signals, e.g. index 3 of 12 shows 25.
                    ProgressBarUtil.DisplayProcessBar((int)(nSigIndex / (float)m_Signals.Count * 100), 
                        string.Format(MultiLanguage.GetText(4118), m_Signals[nSigIndex].GetName()));

                    // 生成文件名
                    string fileName = string.Format("{0}_{1}{2}", m_Signals[nSigIndex].GetName(), m_FileDT, ".wav");
                    string filePath = System.IO.Path.Combine(m_FileName, CheckFilePath(fileName));

                    // If name_DT.wav exists, name_DT_1.wav, name_DT_2.wav and so on are tried
                    // until a free name is found, so earlier exports are kept.
                    int nFilIndex = 1;
                    while (System.IO.File.Exists(filePath))
                    {
                        fileName = string.Format("{0}_{1}{2}", m_Signals[nSigIndex].GetName(), m_FileDT + "_" + nFilIndex.ToString(), ".wav");
                        filePath = System.IO.Path.Combine(m_FileName, CheckFilePath(fileName));
                        nFilIndex += 1;
                    }

                    if (ProgressBarUtil.m_IsExportCanceled)
                    {
                        nReturn = 4;
                        break;
                    }
                    
                    OutSignalData(m_Signals[nSigIndex], filePath, nADBits);
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop and is only logged; nReturn keeps its value, so an
                // error before any cancellation reports 0.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                // Runs on every path, including the early returns, cancellation and errors.
                ProgressBarUtil.CloseProcessBar();
               
            }
            return nReturn;
        }

        /// <summary>
        /// 创建音频格式
        /// </summary>
        /// <param name="sampleFreq"></param>
        /// <returns></returns>
        private WaveFormat CreateWaveFormat(float sampleFreq)
        {
            // For mono 24-bit, BlockAlign is 1 × 24 / 8 = 3 bytes and, at 22050 Hz,
            // AverageBytesPerSecond is 66150.
            WaveFormat waveFormat = new WaveFormat();
            waveFormat.SamplesPerSecond = GetSamplePerSec(sampleFreq);
            waveFormat.BitsPerSample = 24;
            waveFormat.Channels = 1;
            waveFormat.BlockAlign = (short)(waveFormat.Channels * (waveFormat.BitsPerSample / 8));
            waveFormat.AverageBytesPerSecond = waveFormat.BlockAlign * waveFormat.SamplesPerSecond;
            return waveFormat;
        }

        /// <summary>
        /// 计算导出一行中每个通道分次读取的相关参数
        /// </summary>
        /// <param name="signal">一个通道</param>
        /// <param name="dataStartPos">数据开始位置</param>
        /// <param name="dataCount">数据个数</param>
        /// <param name="readTimes">读取次数</param>
        /// <param name="perEachTime">读取个数</param>
        protected void CalPerChRead(Signal signal, out long dataStartPos, out long dataCount, out int readTimes, out long perEachTime)
        {
            //每次要读到的数据量（时间序列 统计序列1024*1024）
            dataCount = (long)Math.Ceiling(signal.GetSampleFreq() * (this.m_EndTime - this.m_StartTime)) + 1;
            // The start index truncates the start time's sample position, e.g. 1000 Hz at 2.5 s
            // gives 2500.
            dataStartPos = (long)(signal.GetSampleFreq() * this.m_StartTime);
            readTimes = 1;
            perEachTime = dataCount;
            // Time and statistics series are read in chunks of at least 1024 points, and readTimes
            // is one more than the number of whole chunks. E.g. dataCount 2500001 with 1048576 per
            // read gives readTimes 3, and OutSignalData then asks for 1048576, 1048576 and 402849
            // points.
            if (signal.IsTimeSerial() || signal.IsStatSerial())
            {
                if (m_ExportParam.IsSaveInOneFile == true && m_ExportParam.IsChouDian == false)
                {
                    perEachTime = DataCountEachTime / m_Signals.Count;
                }
                else
                {
                    perEachTime = 1048576;
                }

                if (perEachTime < 1024)
                {
                    perEachTime = 1024;
                }
                readTimes = (int)(dataCount / perEachTime + 1);
            }
	    }

        /// <summary>
        /// 输出信号的数据
        /// </summary>
        /// <param name="signal">信号</param>
        /// <param name="filePath">文件路径</param>
        protected void OutSignalData(Signal signal, string filePath, int adBits)
        {
            // The file and its header are written before any data. The coefficient below rescales
            // AD values to 24-bit full scale, e.g. 16-bit AD gives 2^23 / 2^15 = 256, and 24-bit
            // AD gives 1.
            CreateSoundFile(filePath, signal.GetSampleFreq());

            //解决目前手动计算AD值与AD值小1倍的问题  
            //乘以 这个值(2^23) / (2^(adbits-1))
            double dbCoefAD = Math.Pow(2,23) / Math.Pow(2,adBits - 1);

            

            long dataStart, dataCount;
            int readTimes;
            long eachTime;
            CalPerChRead(signal, out dataStart, out dataCount, out readTimes, out eachTime);
            long sampeLen = 0;

            //WAV文件保存ad值
            signal.SetParamValue("ADValue", true);

            // The ADValue parameter is on only for these reads and is switched off after the loop,
            // including after a cancel.
            for (int i = 1; i <= readTimes; i++)
            {
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    break;
                }

                long count = 0;
                if (signal.IsTimeSerial() || signal.IsStatSerial())
                {
                    // The last pass reads the remainder, e.g. 2500001 % 1048576 = 402849; a zero
                    // remainder falls back to a full chunk.
                    if (i == readTimes)
                    {
                        count = dataCount % eachTime;
                        if (count == 0)
                        {
                            count = eachTime;
                        }
                    }
                    else
                    {
                        count = eachTime;
                    }
                }
                else {
                    // Other signal types are read in one pass of dataCount points.
                    count = dataCount;
                }

                double[] insData = null;
                double[] statMinData = null;

                long num = PickData(signal, this.m_InstantIndex, this.m_UseSelParam.m_dbYellowLine, ref dataStart, count, out insData, out statMinData);
                // An empty read still advances dataStart by count, so the following chunk starts
                // where it would have.
                if (num == 0 || insData.Length == 0)
                {
                    dataStart += count;
                    continue;
                }

                
                dataStart += count;
                sampeLen += num;

                // Each chunk is converted and appended at once, so only one chunk of samples is
                // held in memory.
                byte[] allData = TransferData(insData, dbCoefAD);
                writeData(allData);
            }

            signal.SetParamValue("ADValue", false);

            // Also reached after a cancel, so a partial file still gets its sizes written and is
            // closed.
            RecStop();
        }

        //关闭写入文件流
        public void RecStop()
        {
            // Offset 4 holds the RIFF size, which counts everything after its first 8 bytes: 36
            // header bytes plus the data. Offset 40 holds the data chunk size. E.g. 1000 samples ×
            // 3 bytes give 3036 and 3000.
            mWriter.Seek(4, System.IO.SeekOrigin.Begin);
            mWriter.Write(mSampleCount + 36);
            mWriter.Seek(40, System.IO.SeekOrigin.Begin);
            mWriter.Write(mSampleCount);
            mWriter.Close();
            mWaveFile.Close();
            mWriter = null;
            mWaveFile = null;
        }

        /// <summary>
        /// 获取采样率
        /// </summary>
        /// <param name="sampleFreq"></param>
        /// <returns></returns>
        private int GetSamplePerSec(float sampleFreq)
        {
            // Maps the signal rate onto a standard rate by bands, e.g. 25600 Hz gives 22050 and
            // 5000 Hz gives 8000. The samples themselves are written as read, without resampling.
            int samplePerSec = 8000;
            if (sampleFreq < 11025)
            {
                samplePerSec = 8000;
            }
            else if (sampleFreq < 20000)
            {
                samplePerSec = 11025;
            }
            else if (sampleFreq < 44100)
            {
                samplePerSec = 22050;
            }
            else
            {
                samplePerSec = 44100;
            }

            return samplePerSec;
        }

        private void CreateSoundFile(string filepath, float sampleFreq)
        {
            // The extension check ignores case, so ".WAV" is kept as is.
            if (!filepath.ToLower().EndsWith(".wav"))
            {
                filepath = filepath + ".wav";
            }

            mSampleCount = 0;
            mWavFormat = CreateWaveFormat(sampleFreq);
            // FileMode.Create replaces any existing file at this path.
            mWaveFile = new System.IO.FileStream(filepath,System.IO.FileMode.Create);
            mWriter = new System.IO.BinaryWriter(mWaveFile);

            // The header is 'RIFF', size, 'WAVE', 'fmt ', 16, tag 1 (PCM), channels, rate, byte
            // rate, block align, bits, 'data' and size: 44 bytes. Both sizes start as 0 until
            // RecStop. BinaryWriter writes these ASCII chars as one byte each, and shorts and ints
            // as 2 and 4 bytes little-endian.
            char[] RIFF = new char[4] { 'R', 'I', 'F', 'F' };
            char[] WAVE = new char[4] { 'W', 'A', 'V', 'E' };
            char[] fmt = new char[4] { 'f', 'm', 't', ' ' };
            char[] data = new char[4] { 'd', 'a', 't', 'a' };
            short nFormatTag = 1;
            int nFormatChunkLength = 0x10;
            int nFilelength = 0;
            short nBlockAlign = 0;
            
            // The format built by CreateWaveFormat, 24-bit mono, takes the value 3 here, matching
            // mWavFormat.BlockAlign; combinations not listed leave 0.
            if (8 == mWavFormat.BitsPerSample && 1 == mWavFormat.Channels)
            {
                nBlockAlign = 1;
            }
            else if ((8 == mWavFormat.BitsPerSample && 2 == mWavFormat.Channels) || (16 == mWavFormat.BitsPerSample && 1 == mWavFormat.Channels))
            {
                nBlockAlign = 2;
            }
            else if (24 == mWavFormat.BitsPerSample && 1 == mWavFormat.Channels)
            {
                nBlockAlign = 3;
            }
            else if (16 == mWavFormat.BitsPerSample && 2 == mWavFormat.Channels)
            {
                nBlockAlign = 4;
            }
            mWriter.Write(RIFF);
            mWriter.Write(nFilelength);
            mWriter.Write(WAVE);
            mWriter.Write(fmt);
            mWriter.Write(nFormatChunkLength);
            mWriter.Write(nFormatTag);
            mWriter.Write(mWavFormat.Channels);
            mWriter.Write(mWavFormat.SamplesPerSecond);
            mWriter.Write(mWavFormat.AverageBytesPerSecond);
            mWriter.Write(nBlockAlign);
            mWriter.Write(mWavFormat.BitsPerSample);
            mWriter.Write(data);
            mWriter.Write(0);
        }

        public void writeData(byte[] data)
        {
            mWriter.Write(data, 0, data.Length);
            // Adds bytes, not samples, so RecStop can write the sizes directly.
            mSampleCount += data.Length;
        }

        /// <summary>
        /// 处理数据为无符号int，分割word中的第3个byte
        /// </summary>
        /// <param name="sourceData">源数据，必须为无符号int</param>
        /// <param name="coief">折算系数，即源数据与要求数据的折算比率</param>
        /// <returns>处理后的数据值</returns>
        private byte[] TransferData(double[] sourceData, double coief)
        {
            // Each value is scaled, truncated toward zero to int, and its low three bytes are
            // written little-endian. Two's complement keeps negatives valid as signed 24-bit, e.g.
            // 1000 × 256 = 256000 gives 00 E8 03 and −1 gives FF FF FF.
            byte[] result = new byte[sourceData.Length * 3];
            int[] MiddleData = new int[sourceData.Length];
            int index = 0;
            //处理数据，分割word中的第3个byte
            for (int i = 0; i < sourceData.Length; i++)
            {
                MiddleData[i] = (int)(sourceData[i] * coief);
                result[index] = (byte)(MiddleData[i] & 0xFF);
                result[index + 1] = (byte)((MiddleData[i] >> 8) & 0xFF);
                result[index + 2] = (byte)((MiddleData[i] >> 16) & 0xFF);
                index = index + 3;
            }
            return result;
        }

    }

    /// <summary>
    /// Holds the values CreateWaveFormat computes; Channels and BitsPerSample are shorts, so each
    /// takes 2 bytes when written into the header.
    /// </summary>
    public class WaveFormat
    {
        public int SamplesPerSecond;
        public short BitsPerSample;
        public short Channels;
        public short BlockAlign;
        public int AverageBytesPerSecond;
    }
}
