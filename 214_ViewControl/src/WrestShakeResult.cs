/*
 * Holds the arrays the wrest-shake calculation produces and the wheel-space data read from file.
 * SetParam sizes the wheel-space and spectrum arrays, Reset zeroes the spectrum arrays, and
 * CopyWheelSpaceFileData fills the wheel-space array.
 */
using MSOffice;
using System;

namespace ViewControl
{
    public class WrestShakeResult
    {
        /// <summary>
        /// 车轮间隙数据（间隙值可以根据车轮的间隙数据来求），文件读取
        /// </summary>
        public float[] m_WheelSpaceData;
        /// <summary>
        /// m_JiaoWeiYi横坐标
        /// </summary>
        public float[] m_XData;
        /// <summary>
        /// 扭角
        /// </summary>
        public float[] m_JiaoWeiYi;
        /// <summary>
        /// 扭速
        /// </summary>
        public float[] m_JiaoSudu;
        /// <summary>
        /// 扭加速度
        /// </summary>
        public float[] m_JiaoJiaSudu;
        /// <summary>
        /// 瞬时转速
        /// </summary>
        public float[] m_InstantZhuanSu;
        /// <summary>
        /// 扭角值计算
        /// </summary>
        public float[] m_NiuJiao;
        /// <summary>
        /// 扭速FFT横坐标
        /// </summary>
        public float[] m_FFTXData;
        /// <summary>
        /// 扭速FFT
        /// </summary>
        public float[] m_JiaoSuduFFT;

        public WrestShakeResult()
        {
            // Starting with an empty array lets CopyWheelSpaceFileData read Length before SetParam
            // runs.
            m_WheelSpaceData = new float[0];
        }

        public void SetParam(int wheelCount, int analysisBlockSize)
        {
            // Arrays are reallocated only when the size changes, so calling SetParam again with
            // the same counts keeps their contents. Going from 8 to 10 wheels gives a new zeroed
            // array.
            if (m_WheelSpaceData == null || m_WheelSpaceData.Length != wheelCount)
            {
                m_WheelSpaceData = new float[wheelCount];
            }

            if (m_FFTXData == null || m_FFTXData.Length != analysisBlockSize)
            {
                m_FFTXData = new float[analysisBlockSize];
            }

            if (m_JiaoSuduFFT == null || m_JiaoSuduFFT.Length != analysisBlockSize)
            {
                m_JiaoSuduFFT = new float[analysisBlockSize];
            }
        }

        public void Reset()
        {
            // Only the two spectrum arrays are cleared, and the time-domain arrays are left as
            // they are.
            if (m_FFTXData != null)
            {
                Array.Clear(m_FFTXData, 0, m_FFTXData.Length);
            }

            if (m_JiaoSuduFFT != null)
            {
                Array.Clear(m_JiaoSuduFFT, 0, m_JiaoSuduFFT.Length);
            }
        }

        public void CopyWheelSpaceFileData(float[] fileData)
        {
            // Data whose length differs from the wheel count is ignored without notice.
            if (fileData == null || m_WheelSpaceData.Length != fileData.Length)
            {
                return;
            }
            Array.Copy(fileData, 0, m_WheelSpaceData, 0, fileData.Length);
        }
    }
}
