/*
 * Writes each selected signal to its own mono 24-bit WAV file inside a folder the user picks.
 * SelectFileName settles the target folder, a timestamp and an extension, and SaveData hands off
 * to Output, which loops over the signals, finds a free file name for each and calls
 * OutSignalData. OutSignalData writes a 44-byte header through CreateSoundFile, then reads the
 * signal in chunks sized by CalPerChRead. Each chunk is scaled to 24-bit bytes by TransferData and
 * appended by writeData, and RecStop then patches the size fields and closes the file. The writer,
 * stream and byte count are shared fields, so only one file is open at a time, and CreateSoundFile
 * must run before writeData and RecStop.
 */
namespace ExportData
{
    using Algorithm;
    using Channel;
    using Common;
    using ObdeVio;
    using FenbeVel;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using ViewControl;

    /// <summary>
    /// 导出为Wav文件
    /// </summary>
    public class WavExport : DataExport
    {
        private WaveFormat mWavFormat;
        private FileStream mWaveFile;
        private BinaryWriter mWriter;
        /// <summary>
        /// Counts data bytes written since CreateSoundFile, not samples; RecStop uses it to patch
        /// the header and then resets it.
        /// </summary>
        private int mSampleCount = 0;

        /// <summary>
        /// 设置保存的相关参数
        /// </summary>
        protected override void SelectFileName()
        {
            // A folder already stored in the export parameters is reused; otherwise the browsed
            // folder is stored back so later exports skip the browser.
            if (!string.IsNullOrEmpty(m_ExportParam.CreateExportDir))
            {
                m_FileName = m_ExportParam.CreateExportDir;
            }
            else
            {
                m_FileName = FenbeVel.WpfUtil.FolderBrowser(4048, "", false);
                m_ExportParam.CreateExportDir = m_FileName;
            }

            DHFileName fileNameDlg = new DHFileName(4117);
            fileNameDlg.Owner = Application.Current.MainWindow;
            fileNameDlg.Title = ObdeVio.MultiLanguage.GetText(4076);
            fileNameDlg.LabelName = ObdeVio.MultiLanguage.GetText(4071);
            fileNameDlg.ShowDialog();
            // Cancelling the name dialog or having no folder leaves m_FileName empty; otherwise
            // the entered name becomes a subfolder, created if absent.
            if (!fileNameDlg.ReturnResult || string.IsNullOrEmpty(m_FileName))
            {
                m_FileName = "";
            }
            else
            {
                m_FileName = Path.Combine(m_FileName, fileNameDlg.ContentName);
                if (!Directory.Exists(m_FileName))
                {
                    Directory.CreateDirectory(m_FileName);
                }
            }

            // One second-resolution stamp is shared by every file from this export.
            m_FileDT = DateTime.Now.ToString("yyyyMMddHHmmss");
            m_FileExt = ObdeVio.MultiLanguage.GetText(4117);

            // The extension is the text from the last dot of a localized string with any closing
            // parenthesis removed, e.g. "(*.abc)" yields ".abc".
            m_FileExt = m_FileExt.Substring(m_FileExt.LastIndexOf("."));

            m_FileExt = m_FileExt.Replace(")", "");

        }

        protected override int SaveData(CommonControl baseControl)
        {
            return Output();
        }


        protected int Output()
        {
            int nResult = 0;
            if (m_Signals.Count == 0)
            {
                return 0;
            }

            try
            {
                StartProcessBar();
                List<ChannelGroup> channelgroups = new List<ChannelGroup>();
                IRunEx runEx = m_Project.GetActiveIRun() as IRunEx;
                if (runEx != null)
                {
                    channelgroups = runEx.GetChannelGroupManage().GetAllChannelGroup();
                }
                if (channelgroups.Count == 0)
                {
                    return 0;
                }
                // The AD bit depth of the first channel group is applied to every signal.
                int nAD = channelgroups[0].GetADBits();
                string filePath = "";

                int n = 0;
                string getChannel;

                for (int i = 0; i < m_Signals.Count; i++)
                {
                    // Cancellation stops the loop and reports 4; files already written stay.
                    if (m_IsExportCanceled)
                    {
                        nResult = 4;
                        break;
                    }
                    // Progress is the share of signals started, e.g. signal index 1 of 4 shows 25.
                    DisplayProcessBar((int)(i / (float)m_Signals.Count * 100), string.Format(ObdeVio.MultiLanguage.GetText(4118), m_Signals[i].GetName()));

                    getChannel = string.Format("{0}_{1}{2}", m_Signals[i].GetName(), m_FileDT, ".wav");
                    filePath = Path.Combine(m_FileName, CheckFilePath(getChannel));

                    // A taken name gets _1, _2 and so on after the stamp until a free one is
                    // found, e.g. "Name_<stamp>_2.wav".
                    if (File.Exists(filePath))
                    {
                        n = 0;
                        do
                        {
                            n = n + 1;
                            getChannel = string.Format("{0}_{1}{2}", m_Signals[i].GetName(), m_FileDT + "_" + n.ToString(), ".wav");
                            filePath = Path.Combine(m_FileName, CheckFilePath(getChannel));
                        }
                        while (File.Exists(filePath));
                        
                    }
                    if (m_IsExportCanceled)
                    {
                        nResult = 4;
                        break;
                    }
                    OutSignalData(m_Signals[i], filePath, nAD);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown; the method still returns the current
                // nResult.
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
            }

            return nResult;
        }

        private WaveFormat CreateWaveFormat(float sampleFreq)
        {
            WaveFormat format = new WaveFormat();

            // Mono 24-bit gives BlockAlign 1 × 24/8 = 3 bytes, so 44100 Hz averages 132300 bytes
            // per second.
            format.Channels = 1;
            format.SamplesPerSecond = GetSamplePerSec(sampleFreq);
            format.BitsPerSample = 24;
            format.BlockAlign = (short)(format.Channels * (format.BitsPerSample / 8));
            format.AverageBytesPerSecond = format.BlockAlign * format.SamplesPerSecond;
            return format;
        }

        protected void CalPerChRead(Signal signal, out long dataStartPos, out long dataCount, out int readTimes, out long perEachTime)
        {
            // The start index truncates freq × start time; the count adds 1 so both ends are
            // included, e.g. 1000 Hz over 0–2 s gives 2001 points.
            dataStartPos = (long)(signal.GetSampleFreq() * m_StartTime);
            dataCount = (long)Math.Ceiling(signal.GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            readTimes = 1;
            perEachTime = dataCount;
            if (signal.IsTimeSerial() || signal.IsStatSerial())
            {
                // Time and stat series are chunked: DataCountEachTime is shared among the signals
                // for single-file non-ChouDian saves, else chunks are 1048576, never below 1024;
                // 2001 points at 1024 give 2001/1024 + 1 = 2 reads.
                if (m_ExportParam.IsSaveInOneFile && !m_ExportParam.IsChouDian)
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

        protected void OutSignalData(Signal signal, string filePath, int adBits)
        {
            CreateSoundFile(filePath, signal.GetSampleFreq());
            // Scales AD values to the 24-bit range: 2^23 / 2^(adBits−1), e.g. 16-bit AD gives 256.
            double coief = Math.Pow(2.0, 23.0) / Math.Pow(2.0, adBits - 1);
            long marCursorTime = 0L;
            long dataCount = 0L;
            int readTimes = 0;
            long perEachTime = 0L;
            CalPerChRead(signal, out marCursorTime, out dataCount, out readTimes, out perEachTime);
            // The ADValue flag is set for the reads and cleared before the file is closed.
            signal.SetParamValue("ADValue", true);
            for (int readIndex = 1; readIndex <= readTimes; readIndex++)
            {
                if (m_IsExportCanceled)
                {
                    break;
                }
                long readCount = 0L;
                if (signal.IsTimeSerial() || signal.IsStatSerial())
                {
                    if (readIndex != readTimes)
                    {
                        readCount = perEachTime;
                    }
                    else
                    {
                        // The last read takes the remainder, e.g. 2001 % 1024 = 977; a zero
                        // remainder is replaced by a full chunk.
                        readCount = dataCount % perEachTime;
                        if (readCount == 0L)
                        {
                            readCount = perEachTime;
                        }
                    }
                }
                else
                {
                    readCount = dataCount;
                }
                // Converts the cursor and chunk end from sample indices to seconds for the read
                // call.
                double offsetTime = (marCursorTime + readCount) / signal.GetSampleFreq();
                double time = marCursorTime / signal.GetSampleFreq();
                double[] sourceData = null;
                double[] dataTime = null;
                long readLength = GetExportDataEx(signal, m_InstantIndex, m_YellowLinePos, time, offsetTime, marCursorTime, readCount, out sourceData, out dataTime);

                // The cursor advances by the requested count whether or not that many values came
                // back.
                marCursorTime = marCursorTime + readCount;
                // An empty read writes nothing, so the header sizes count only bytes actually
                // written.
                if (readLength != 0 && sourceData.Length != 0)
                {
                    byte[] data = TransferData(sourceData, coief);
                    writeData(data);
                }
            }

            signal.SetParamValue("ADValue", false);
            RecStop();
        }

        //终止录制
        public void RecStop()
        {
            // The RIFF size at offset 4 is data bytes + 36, the header length after its first 8
            // bytes, e.g. 3000 samples → 9000 bytes → 9036.
            mWriter.Seek(4, System.IO.SeekOrigin.Begin); //跳到第4个字节
            mWriter.Write(mSampleCount + 36);

            mWriter.Seek(40, System.IO.SeekOrigin.Begin);//跳到第40个字节
            // Offset 40 holds the data chunk length, the raw byte count.
            mWriter.Write(mSampleCount);

            // Closing and clearing the fields lets the next CreateSoundFile start a fresh file
            // with a zero count.
            mWriter.Close();
            mWaveFile.Close();
            mWriter = null;
            mWaveFile = null;
            mSampleCount = 0;
        }


        private int GetSamplePerSec(float sampleFreq)
        {
            int nSamplePerSec = 0;
            // Picks one of four standard header rates by threshold, e.g. 12800 Hz → 11025; sample
            // values are written unchanged.
            if (sampleFreq < 11025)
            {
                nSamplePerSec = 8000;
            }
            else if (sampleFreq < 20000)
            {
                nSamplePerSec = 11025;
            }
            else if (sampleFreq < 44100)
            {
                nSamplePerSec = 22050;
            }
            else
            {
                nSamplePerSec = 44100;
            }

            return nSamplePerSec;
        }
        public void writeData(byte[] data)
        {
            this.mWriter.Write(data, 0, data.Length);
            // The count grows by bytes, matching what RecStop writes into the size fields.
            mSampleCount += data.Length;
        }


        private byte[] TransferData(double[] sourceData, double coief)
        {
            byte[] destData = new byte[sourceData.Length * 3];
            int[] data = new int[sourceData.Length];
            int j = 0;
            for (int i = 0; i < sourceData.Length; i++)
            {
                // Each value is scaled, truncated to int, and its low three bytes are written
                // little-endian, e.g. 100 × 256 = 25600 = 0x006400 → 00 64 00; negatives keep
                // their two's-complement low bytes.
                data[i] = (int)(sourceData[i] * coief);
                destData[j + 0] = (byte)((data[i] >> 0) & 0x000000FF);
                destData[j + 1] = (byte)((data[i] >> 8) & 0x000000FF);
                destData[j + 2] = (byte)((data[i] >> 16) & 0x000000FF);
                j += 3;
            }

            return destData;
        }

        #region
        /// <summary>
        /// 创建wav文件，写入文件头
        /// </summary>
        /// <param name="waveFileName">wav文件路径名</param>
        /// <param name="sampleFreq">采样频率</param>
        private void CreateSoundFile(string waveFileName, float sampleFreq)
        {
            // The header is 12 bytes RIFF, 24 bytes fmt and 8 bytes data; both size fields start
            // at zero and are patched by RecStop.
            mWavFormat = CreateWaveFormat(sampleFreq);

            mWaveFile = new FileStream(waveFileName, FileMode.OpenOrCreate, FileAccess.Write);
            mWriter = new BinaryWriter(mWaveFile);

            // RIFF chunk，12 bytes
            char[] ChunkRiff = { 'R', 'I', 'F', 'F' };
            char[] ChunkType = { 'W', 'A', 'V', 'E' };
            mWriter.Write(ChunkRiff);
            // Placeholder at offset 4 for the RIFF size.
            mWriter.Write(0);//RIFF块大小，录制结束时回填
            mWriter.Write(ChunkType);

            // WAVE header, 24 bytes
            char[] ChunkFmt = { 'f', 'm', 't', ' ' };
            mWriter.Write(ChunkFmt);
            // 16 is the length of the fmt chunk body that follows.
            mWriter.Write(16);
            mWriter.Write(mWavFormat.WFormatTag);
            mWriter.Write(mWavFormat.Channels);
            mWriter.Write(mWavFormat.SamplesPerSecond);
            mWriter.Write(mWavFormat.AverageBytesPerSecond);
            mWriter.Write(mWavFormat.BlockAlign);
            mWriter.Write(mWavFormat.BitsPerSample);


            // data chunk, 8 bytes
            char[] ChunkData = { 'd', 'a', 't', 'a' };
            mWriter.Write(ChunkData);
            // Placeholder at offset 40 for the data length; sample bytes start right after it.
            mWriter.Write(0);
        }
        #endregion
    }
}
