/*
 * Defines the signal type that holds the environmental correction K2 as an octave spectrum in dB,
 * stored as a single block. X values are band centre frequencies worked out from the octave
 * settings. Y values are read from stored data, except during real-time analysis, which defers to
 * the base reader.
 */
extern alias ZalneBexLib;
using System;
using ObdeVio;
using ZalneBexLib::ZalneBex;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// 测量环境修正修正算法
    /// </summary>
    class SoundPowerEnvironK2Signal : OctaveSignal
    {
        /// <summary>
        /// 不使用缓存区,缓存区设为1
        /// </summary>
        public SoundPowerEnvironK2Signal()
        {
            m_SignalAttri = new OctaveAttri();
            m_SignalAttri.m_DataUnit = "dB";
            m_Header = new OctaveHeader();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_ENVIRON_K2;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(1);
        }

        /// <summary>
        /// Every position maps to block 0, in line with the one-block buffer.
        /// </summary>
        public override int GetBlockDataIndex(int nInstantIndex, double dbPos)
        {
            return 0;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            float[] xData = null;
            OctaveAlgParam param = GetOctaveAttri().m_AlgParam;
            // The helper takes ZalneBex's OctaveAlgParam and reads these three fields of it.
            var xParam = new ZalneBexLib::Algorithm.OctaveAlgParam { m_OctaveType = param.m_OctaveType, m_StartPos = param.m_StartPos, m_CenterFreqNum = param.m_CenterFreqNum };
            // The helper fills xData with frequencies for the requested range and returns a
            // length; zero yields an empty array and a result of 0.
            long length = AlgoUtil.CalXDataForSoundOctave(xParam, iStart, nCount, ref xData);

            if (length == 0)
            {
                lstXData = new  float[0];
                return 0;
            }

            // The last helper value is dropped: if it returns 31 values, the first 30 are copied
            // and 30 is returned.
            lstXData = new float[xData.Length-1];
            Array.Copy(xData, lstXData, lstXData.Length);
            return lstXData.LongLength;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            //处于实时分析的时候,不去读缓存文件,因为还没有产生缓存文件
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }

            OctaveAlgParam param = GetOctaveAttri().m_AlgParam;
            int nCenterFreqNum = param.m_CenterFreqNum;
            // With no centre frequencies configured there is nothing to read. Null arrays are
            // replaced with empty ones, and arrays already passed in are left as they are.
            if (nCenterFreqNum <= 0)
            {
                if (lstYData == null)
                {
                    lstYData = new float[0];
                }

                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }

            // nCount becomes the number of values actually read, and X data is then computed for
            // that same range so that both arrays line up.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref  lstYData, 1, 0);

            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }
    }

}
