/*
 * Wraps the wheel space and torsion calculations. SetParam fills a header with wheel count, zero
 * value, sample frequency and analysis block size, FillData feeds key phase and wheel samples into
 * two SourceData buffers, and the Cal methods read those buffers and write into the public
 * m_Result. Wheel space values are kept in a binary file made of the marshalled header followed by
 * one 4-byte float per wheel. SaveWheelSpaceData writes that file and the static
 * CheckWheelSpaceData reads and validates it. Reset clears both buffers and the result between
 * measurements.
 */
using System;
using Algorithm;
using System.Runtime.InteropServices;
using System.IO;

namespace ViewControl
{
    public class WrestShakeAlgorithm
    {
        /// <summary> 摆度的header </summary>
        private WrestShakeHeader m_Header;

        /// <summary> 摆度的结算结果 </summary>
        public WrestShakeResult m_Result;

        /// <summary> 键相数据源 </summary>
        private SourceData m_KeyPhaseData;

        /// <summary> 轮盘数据源 </summary>
        private SourceData m_WheelData;

        public WrestShakeAlgorithm()
        {
            m_Header = new WrestShakeHeader();
            m_Result = new WrestShakeResult();
            m_KeyPhaseData = new SourceData();
            // Both buffers are sized once to WrestShakeDefine.MaxLength and reused after each
            // Reset.
            m_KeyPhaseData.Initial(WrestShakeDefine.MaxLength);
            m_WheelData = new SourceData();
            m_WheelData.Initial(WrestShakeDefine.MaxLength);
        }

        public void Reset()
        {
            m_KeyPhaseData.Reset();
            m_WheelData.Reset();
            m_Result.Reset();
        }

        public void SetParam(int wheelCount, float zeroCount, float sampleFreq, int analysisBlockSize)
        {
            // The header feeds the calculations and is also the block SaveWheelSpaceData writes in
            // front of the data.
            m_Header.m_WheelCount = wheelCount;
            m_Header.m_ZeroValue = zeroCount;
            m_Header.m_SampleFreq = sampleFreq;
            m_Header.m_AnalysisBlockSize = analysisBlockSize;

            // The result is configured with the same wheel count and block size used by the
            // calculations.
            m_Result.SetParam(wheelCount, analysisBlockSize);
        }

        public void FillData(float[] keyPhaseData, float[] wheelData)
        {
            m_KeyPhaseData.FillData(keyPhaseData);
            m_WheelData.FillData(wheelData);
        }

        public bool CalWheelSpaceData()
        {
            // Computes per-wheel space values from the buffered samples into
            // m_Result.m_WheelSpaceData; any exception makes it return false.
            bool ret = true;
            try
            {
                float[] keyPhaseData = m_KeyPhaseData.ReadData();
                float[] wheelData = m_WheelData.ReadData();
                NiuZhenMath.Constant_speed(keyPhaseData, wheelData, m_Header.m_WheelCount, m_Header.m_ZeroValue, ref m_Result.m_WheelSpaceData);
            }
            catch (Exception ex)
            {
                ret = false;
            }
            return ret;
        }

        public bool CalResultData()
        {
            bool ret;
            try
            {
                float[] keyPhaseData = m_KeyPhaseData.ReadData();
                float[] wheelData = m_WheelData.ReadData();
                // A non-negative return code from Torsion_angle counts as success. It uses the
                // wheel space values set by CalWheelSpaceData or CopyWheelSpaceFileData.
                ret = NiuZhenMath.Torsion_angle(m_Header.m_SampleFreq, keyPhaseData, wheelData, m_Header.m_WheelCount, m_Result.m_WheelSpaceData,
                    m_Header.m_ZeroValue, out m_Result.m_XData, out m_Result.m_JiaoSudu, out m_Result.m_JiaoWeiYi, out m_Result.m_JiaoJiaSudu, 
                    out m_Result.m_InstantZhuanSu, out m_Result.m_NiuJiao) >= 0;
                // The FFT runs after Torsion_angle whatever its return code; only an exception
                // from either call makes the result false.
                NiuZhenMath.TorsionFFT(m_Result.m_XData, m_Result.m_NiuJiao, m_Header.m_AnalysisBlockSize, ref m_Result.m_FFTXData, ref m_Result.m_JiaoSuduFFT);
            }
            catch (Exception ex)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary> 刻度文件拷贝 </summary>
        public void CopyWheelSpaceFileData(float[] wheelSpaceData)
        {
            m_Result.CopyWheelSpaceFileData(wheelSpaceData);
        }

        public bool SaveWheelSpaceData(string fileName)
        {
            bool ret = false;
            FileStream fileStream = null;
            try
            {
                // An existing file is deleted and recreated, never appended to.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                //write header
                byte[] headerData = ObjectBytesMutualConvert.ObjectToBytes(m_Header);
                fileStream.Write(headerData, 0, headerData.Length);
                //write data
                byte[] floatData = new byte[m_Result.m_WheelSpaceData.Length * 4];
                Buffer.BlockCopy(m_Result.m_WheelSpaceData, 0, floatData, 0, floatData.Length);
                fileStream.Write(floatData, 0, floatData.Length);

                ret = true;
            }
            catch (Exception ex)
            {
                ret = false;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
            return ret;
        }

        public static ErrorType CheckWheelSpaceData(string fileName, int wheelCount, out float[] fltWhheelSpaceData)
        {
            // Returns Non with the values on success. A header wheel count other than wheelCount
            // gives DifferWheelCount with the data left null. Any exception gives DataDestory,
            // including a file that cannot be opened or one with fewer data bytes than its header
            // promises.
            ErrorType ret = ErrorType.Non;
            FileStream fileStream = null;
            fltWhheelSpaceData = null;
            try
            {
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                //read header
                int headerSize = Marshal.SizeOf(typeof(WrestShakeHeader));
                byte[] headerData = new byte[headerSize];
                fileStream.Read(headerData, 0, headerSize);
                fileStream.Seek(headerSize, SeekOrigin.Begin);
                //read wheelSpace
                object obj = ObjectBytesMutualConvert.BytesToObject(headerData, 0, headerData.Length, typeof(WrestShakeHeader));
                WrestShakeHeader header = (WrestShakeHeader)obj;
                if (header.m_WheelCount == wheelCount)
                {
                    byte[] spaceData = new byte[header.m_WheelCount * 4];
                    // A short read means the file holds fewer floats than its header's wheel
                    // count.
                    if (fileStream.Read(spaceData, 0, spaceData.Length) < spaceData.Length)
                    {
                        throw new EndOfStreamException();
                    }
                    fltWhheelSpaceData = new float[header.m_WheelCount];
                    // Bytes are copied in machine byte order, the same way SaveWheelSpaceData
                    // wrote them.
                    Buffer.BlockCopy(spaceData, 0, fltWhheelSpaceData, 0, spaceData.Length);
                }
                else
                {
                    ret = ErrorType.DifferWheelCount;
                }
            }
            catch (Exception ex)
            {
                ret = ErrorType.DataDestory;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                    fileStream = null;
                }
            }
            return ret;
        }
    }
}
