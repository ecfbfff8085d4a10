using System;

namespace Algorithm
{
    public class Sample_Info
    {
        /// <summary>
        /// 是否保存数据,缺省为true
        /// </summary>
        public bool m_IsSaveData;

        /// <summary>
        /// 是否是示波器模式
        /// </summary>
        public bool m_IsScopeSample;

        /// <summary>
        /// 是否采样，缺省false
        /// </summary>
        public bool m_IsSampling;

        /// <summary>
        /// 是否是高速采样
        /// </summary>
        public bool m_IsHighSpeedSample;

        /// <summary>
        /// 是否连续采样
        /// </summary>
        public bool m_IsKeepSample;

        /// <summary>
        /// 是否重新计算数据
        /// </summary>
        public bool m_IsReCalData;

        /// <summary>
        /// 保存的数据个数
        /// </summary>
        public Int64 m_LastSaveCount;

        /// <summary>
        /// imc文件映射大小，缺省64K
        /// </summary>
        public int m_NumberOfBytesToMap;

        /// <summary>
        /// 保存结果的目录
        /// </summary>
        public string m_Dir;

        /// <summary>
        /// 如为true则采用计算机时间
        /// </summary>
        public bool m_bComputerTime;

        /// <summary>
        /// 写文件接口
        /// </summary>
        public IWriteIO m_WriteIO;

        /// <summary>
        /// Defaults: saving on, scope, sampling, high speed, continuous and recalculation off,
        /// count 0, 64 KB mapping (65536 bytes), empty folder.
        /// </summary>
        public Sample_Info()
        {
            m_IsSaveData = true;
            m_IsScopeSample = false;
            m_IsSampling = false;
            m_IsReCalData = false;
            m_LastSaveCount = 0;
            m_IsKeepSample = false;
            m_IsHighSpeedSample = false;
            m_NumberOfBytesToMap = 64 * 1024;
            // m_WriteIO is left null and must be set before anything writes through it.
            m_Dir = "";
        }

    }
}
