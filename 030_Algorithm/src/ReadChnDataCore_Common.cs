/*
 * Reads a time signal's recorded serial data and turns the raw values into final samples,
 * optionally combined with a repair channel. Real-time signals are handed to AssicateSignal along
 * with the correction flag; without one they yield zero samples. Otherwise raw doubles come from
 * m_FileReadCore. For group channels with a repair group channel, or for process and plugin
 * channels with a repair operator and a repair signal other than itself, the repair signal is read
 * too, with correction off. For process types its attributes are swapped to the source's for that
 * read and then restored. ProcessData combines both, and CalXData fills x values. The double and
 * sectioned readers build on the same steps.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    public class ReadChnDataCore_Common : ReadChnDataCore
    {
        //读取serial数据
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            if (m_TimeSignal.IsRealTime())
            {
                if (m_TimeSignal.AssicateSignal != null)
                {
                    ((TimeSignal)m_TimeSignal.AssicateSignal).m_bUseCorrection = m_TimeSignal.m_bUseCorrection;
                    return m_TimeSignal.AssicateSignal.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
                }
                else
                {
                    // The flag is restored to true so the next read starts with correction on; the
                    // output arrays are left as passed in.
                    m_TimeSignal.m_bUseCorrection = true;
                    return 0;
                }
            }
            // The caller's Y buffer is dropped; a new array of the final length is allocated after
            // the repair step.
            lstYData = null;
            TimeChnAttri TimeAttri = m_TimeSignal.GetTimeAttri();
            double[] dSourceValue = null;
            // nRtnSize starts as the raw sample count and can only shrink if the repair read
            // returns fewer samples.
            long nRtnSize = m_FileReadCore.ReadSerialData_Proxy(m_nFileReadIndex, nInstantIndex, iStart, iCount, ref dSourceValue);

            float[] RepairData = null;
            //先求出修正通道的值，如果存在修正的话
            switch (TimeAttri.m_MeasureType)
            {
                case (UInt16)PHYSICALCHN_TYPE.GROUP_TYPE:
                    //修正通道值
                    if (TimeAttri.m_nRepairGroupChannelID != -1 && m_RepairSignal != null)
                    {
                        float[] xData = null;
                        // The repair data is read with correction switched off, so it is taken
                        // without the repair signal's own correction.
                        m_RepairSignal.m_bUseCorrection = false;
                        long nRepairRtnSize = m_RepairSignal.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref RepairData, ref xData, bNeedX);
                        xData = null;
                        // The result is trimmed to the shorter read. For example, 1000 source
                        // samples with 800 repair samples give 800 output samples.
                        if (nRepairRtnSize < nRtnSize)
                        {
                            nRtnSize = nRepairRtnSize;
                        }
                    }
                    break;
                case (UInt16)PHYSICALCHN_TYPE.CHANNEL_PROCESS_TYPE:
                case (UInt16)PHYSICALCHN_TYPE.CHANNEL_PLUGIN_PROCESSTYPE:
                    //先处理修正通道，由于DDE可以跨实例，所以在这里根据先根据DDE找到修正的源，然后读取修正源的数据进行计算,还要注意，修正通道不能为本身
                    if (m_TimeSignal.GetTimeAttri().IsExistRepairChnOperator() && m_RepairSignal != null && m_RepairSignal != m_TimeSignal)
                    {
                        //将修正的参数替换成修正通道的参数
                        double fSampleFreq;
                        string unitName;
                        float ymax;
                        // When bRepair is true, the out values are handed back to
                        // ResetRepairSignalAttri after the read, undoing the temporary swap.
                        bool bRepair = SetRepairSignalAsSourceSignalAttri(m_TimeSignal, m_TimeSignal.m_RepairSignal, out fSampleFreq, out ymax, out unitName);
                        float[] xData = null;
                        m_RepairSignal.m_bUseCorrection = false;
                        long nRepairRtnSize = m_RepairSignal.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref RepairData, ref xData, bNeedX);
                        xData = null;

                        //修正通道完毕之后，将修正通道的值设置回去,也就是说恢复原来的值
                        if (bRepair)
                        {
                            ResetRepairSignalAttri(m_TimeSignal, m_TimeSignal.m_RepairSignal, fSampleFreq, ymax, unitName);
                        }
                        //如果通道修正后读出的数据少于源数据，则读出的数据以修正通道为准
                        if (nRepairRtnSize < nRtnSize)
                        {
                            nRtnSize = nRepairRtnSize;
                        }
                    }
                    break;
            }

            // The length is the smaller of the source and repair counts, so ProcessData never
            // indexes past either array. RepairData stays null when no repair applies.
            lstYData = new float[nRtnSize];
            //计算最终数据
            m_TimeSignal.ProcessData(dSourceValue, lstYData, 0, RepairData, nRtnSize, m_TimeSignal.m_bUseCorrection);
            // X values are computed only on request. Otherwise a null lstXData becomes an empty
            // array, so callers never receive null.
            if (bNeedX)
            {
                m_TimeSignal.CalXData(iStart, nRtnSize, ref lstXData);
            }
            else if (lstXData == null)
            {
                lstXData = new float[0];
            }
            // The flag is reset so that any correction switch-off set by a caller lasts for this
            // one read only.
            m_TimeSignal.m_bUseCorrection = true;
            return nRtnSize;
        }

        //读取serial数据
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            float[] fylstXData = null;
            float[] fyDatas = null;
            // Reuses the float reader, then widens each value to double into buffers that
            // DataBuffer.InitialBufferInfo prepares for nRtnSize entries.
            long nRtnSize = ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref fyDatas, ref fylstXData, bNeedX);
            DataBuffer.InitialBufferInfo(nRtnSize, ref lstYData, 0, ref lstXData, 0, bNeedX);
            if (bNeedX)
            {
                for (int i = 0; i < nRtnSize; i++)
                {
                    lstXData[i] = fylstXData[i];
                    lstYData[i] = fyDatas[i];
                }
            }
            else
            {
                for (int i = 0; i < nRtnSize; i++)
                {
                    lstYData[i] = fyDatas[i];
                }
            }
            return nRtnSize;
        }

        /// <summary>
        /// 读取分段数据
        /// </summary>
        /// <param name="iStart">数据起始位置</param>
        /// <param name="iCount">数据长度</param>
        public override long ReadSerialDataFromFileEx(int nInstantIndex,long iStart, long iCount,out List<DATAPOS> lstPOS,ref double[] lstYData, ref double[] lstXData,bool bNeedX)
        {
            ///在线的情况下，并且采集没有停止的情况，直接读
            if (m_TimeSignal.IsRealTime())
            {
                // Same delegation rule as the float reader, with the section list also coming from
                // the associated signal.
                if (m_TimeSignal.AssicateSignal != null)
                {
                    ((TimeSignal)m_TimeSignal.AssicateSignal).m_bUseCorrection = m_TimeSignal.m_bUseCorrection;
                    return m_TimeSignal.AssicateSignal.ReadSerialDataFromFileEx(nInstantIndex,iStart, iCount,out lstPOS, ref lstYData, ref lstXData, bNeedX);
                }
                else
                {
                    m_TimeSignal.m_bUseCorrection = true;
                    // lstPOS is an out parameter, so it must be set even when nothing is read.
                    lstPOS = new List<DATAPOS>();
                    return 0;
                }
            }
            TimeChnAttri TimeAttri = m_TimeSignal.GetTimeAttri();
            m_TimeSignal.GetSampleRate();


            List<double[]> lstSourceData;
            // Returns the file's data split into sections. Each lstPOS entry gives a section's
            // total position and count, matching lstSourceData by index, and nRtnSize sizes the
            // whole output.
            long nRtnSize = m_FileReadCore.ReadSerialData_Section_Proxy(m_nFileReadIndex, nInstantIndex, iStart, iCount,out lstPOS, out lstSourceData);
            // On an empty read the buffers are initialised at size zero and the correction flag is
            // reset, so the caller gets a consistent zero-length result.
            if (nRtnSize == 0)
            {
                lstYData = null;
                lstXData = null; 
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
                m_TimeSignal.m_bUseCorrection = true;
                return 0;
            }
            DataBuffer.InitialBufferInfo(nRtnSize, ref lstYData, 0, ref lstXData, 0, bNeedX);

            // nIndex is the write offset where the next section's values start. Sections of 300
            // and 200 samples fill 0–299 and then 300–499, leaving nIndex at 500.
            int nIndex = 0;	//起始索引
            for (int nSection = 0; nSection < lstPOS.Count; nSection++)
            {
                double[] dSourceValue = null;
                long nAgLen = lstPOS[nSection].nPerDataCount;

                dSourceValue = lstSourceData[nSection];

                float[] fltRepairCh = null;

                //如果修正通道存在
                switch (TimeAttri.m_MeasureType)
                {
                    case (UInt16)PHYSICALCHN_TYPE.GROUP_TYPE:
                        if (TimeAttri.m_nRepairGroupChannelID != -1 && m_RepairSignal != null)
                        {
                            List<DATAPOS> lstRepair;							
                            double[] xRepadta = null;
                            double[] yRepadta = null;
                            m_RepairSignal.m_bUseCorrection = false;

                            // The repair channel is read for exactly this section's position and
                            // length, without x values.
                            long nRepairRtnSize = m_RepairSignal.ReadSerialDataFromFileEx(nInstantIndex,lstPOS[nSection].nTotalDataPos, nAgLen,out lstRepair, ref yRepadta, ref xRepadta, false);
                            // Repair data is used only if it comes back as one section of the same
                            // length. A split or short repair read leaves fltRepairCh null, and
                            // the section is processed without repair.
                            if (lstRepair.Count == 1)
                            {
                                if (nRepairRtnSize == nAgLen)
                                {
                                    fltRepairCh = new float[nAgLen];
                                    for (int i = 0; i < nAgLen; i++)
                                    {
                                        fltRepairCh[i] = (float)yRepadta[i];
                                    }
                                }
                            }
                        }
                        break;
                    case (UInt16)PHYSICALCHN_TYPE.CHANNEL_PROCESS_TYPE:
                    case (UInt16)PHYSICALCHN_TYPE.CHANNEL_PLUGIN_PROCESSTYPE:
                        if (m_TimeSignal.GetTimeAttri().IsExistRepairChnOperator() && m_RepairSignal != null && m_RepairSignal != m_TimeSignal)
                        {
                            /*************************************************************************************************************/
                            //先处理修正通道，由于DDE可以跨实例，所以在这里根据先根据DDE找到修正的源，然后读取修正源的数据进行计算,还要注意，修正通道不能为本身
                            //将修正的参数替换成修正通道的参数
                            double fSampleFreq;
                            string unitName;
                            float ymax;
                            // The attributes are swapped to the repair signal for this section's
                            // read and restored right after it, before the length check.
                            bool bRepair = SetRepairSignalAsSourceSignalAttri(m_TimeSignal, m_TimeSignal.m_RepairSignal, out fSampleFreq, out ymax, out unitName);

                            List<DATAPOS> lstRepair;
                            double[] xRepadta = null;
                            double[] yRepadta = null;
                            m_RepairSignal.m_bUseCorrection = false;
                            long nRepairRtnSize = m_RepairSignal.ReadSerialDataFromFileEx(nInstantIndex,lstPOS[nSection].nTotalDataPos, lstPOS[nSection].nPerDataCount,out lstRepair, ref yRepadta, ref xRepadta, false);

                            //修正通道完毕之后，将修正通道的值设置回去,也就是说恢复原来的值
                            if (bRepair)
                            {
                                ResetRepairSignalAttri(m_TimeSignal, m_TimeSignal.m_RepairSignal, fSampleFreq, ymax, unitName);
                            }

                            if (lstRepair.Count == 1)
                            {
                                if (nRepairRtnSize == nAgLen)
                                {
                                    fltRepairCh = new float[nAgLen];
                                    for (int i = 0; i < nAgLen; i++)
                                    {
                                        fltRepairCh[i] = (float)yRepadta[i];
                                    }
                                }
                            }
                            /*************************************************************************************************************/
                        }
                        
                        break;
                }

                // Each section is processed on its own, then copied into the shared output at
                // offset nIndex.
                float[] fltyDatas = new float[nAgLen];
                //计算最终数据
                m_TimeSignal.ProcessData(dSourceValue, fltyDatas, 0, fltRepairCh, nAgLen, m_TimeSignal.m_bUseCorrection);
                for (int i = 0; i < nAgLen; i++)
                {
                    lstYData[i + nIndex] = fltyDatas[i];
                }
                if (bNeedX)
                {
                    // The nIndex offset makes CalXData write x values beside their y values, using
                    // the section's own file position.
                    m_TimeSignal.CalXData(lstPOS[nSection].nTotalDataPos, nAgLen, ref lstXData, nIndex);
                }
                nIndex += (int)nAgLen;
            }
            // Correction is switched back on after all sections, as in the other readers.
            m_TimeSignal.m_bUseCorrection = true;
            return nRtnSize;
        }
    }
}
