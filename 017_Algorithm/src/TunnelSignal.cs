/*
 * Defines a signal type whose attributes carry a list of signal names and a TunnelAlgParam, and
 * whose stored data is read as a single block. The constructor pairs a TurnnelAttri with a
 * TunnelHeader and gives both signal type 30. In real-time mode both read methods hand off to the
 * base class. Otherwise ReadStatDataFromFile makes one fixed read from the data operator, and
 * ReadStatDataFromFileEx calls it once per existing section.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObdeVio;
using FlowDesigner;

namespace Algorithm
{
    public class TunnelSignal : Signal
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TunnelSignal()
            : base()
        {
            // The attribute and header objects are created here as the tunnel types; the as-casts
            // in GetTurnnelAttri and GetTurnnelHeader return null if either is later replaced by
            // another type.
            m_SignalAttri = new TurnnelAttri(); 
            m_SignalAttri.m_SignalType = 30;
            m_SignalAttri.m_IsInside = false;
 
            m_SignalAttri.m_IsStoreData = true;

            m_DataBuffer = new DataBuffer(2);
            m_Header = new TunnelHeader();
            // Copies the type into the header so header and attribute report the same value.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }
        public TurnnelAttri GetTurnnelAttri()
        {
            return m_SignalAttri as TurnnelAttri;
        
        
        }
        public TunnelHeader GetTurnnelHeader()
        {
            return this.m_Header as TunnelHeader;

        }
        public override string GetXUnit()
        {
            return "s";
        }
        /// <summary>
        /// Unknown keys fall into the same branch as SignalNameList and return the name array; only
        /// ColoumCount returns the value count, 3 by default.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool Result = false;
            string strKeyName = strParamName;
            switch (strKeyName)
            {
                case "SignalNameList":
                default:
                    {

                        Value = GetTurnnelAttri().SignalNames;
                        break;

                    }
                case "ColoumCount":
                    {

                        Value = GetTurnnelAttri().TunAlgParam.m_nValueCount;
                        break;
                    }
            }
            return Result;
        
        
        }
  
       public override int GetMaxScreenSize()
        {
            return 1;
        }

        /// <summary>
        /// 重载接口函数，从文件里面读取数据
        /// </summary>
        /// <param name="nInstantIndex">实例索引</param>
        /// <param name="iStart">数据开始位置(逻辑值)</param>
        /// <param name="iCount">读取数据长度</param>
        /// <param name="pfltData">[out]读取的数据内容</param>
        /// <param name="pXData">[out]X轴数据</param>
        /// <param name="lstzdata"> </param>
        /// <returns>读取到数据返回1，返回值为0：说明没有数据</returns>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] pfltData, out float[] pXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out pfltData, out pXData, out lstzdata);
            }

            // Outputs are set to empty arrays and an empty list first, so a caller gets non-null
            // results even when 0 is returned.
            pfltData = new float[0];
            pXData = new float[0];
            lstzdata = new List<float[]> { };

            TurnnelAttri turnnelAttri = GetTurnnelAttri();
        
            byte[] datas;
            // iStart and iCount are not used here. When the parameter signal count is nonzero, the
            // read is made with the fixed arguments 0, 0, 1 and the method returns 1, matching
            // GetReadStatDataCount.
            if ( turnnelAttri.TunAlgParam.m_nSignalCount!=0)
            {
                m_DataOperator.ReadStatData(0, 0, 1, out datas);
                pfltData = ObdeVio.Utility.ByteToFloat(datas);
            
                Buffer.BlockCopy(datas, 0, pfltData, 0, datas.Length); 
                return 1;
            }
            return 0; 
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            return 1;
        }

        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <param name="nInstantIndex">实例索引</param>
        /// <param name="iStart">开始</param>
        /// <param name="iCount">长度</param>
        /// <param name="lstPos"></param>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        /// <param name="lstZData"></param>
        /// <returns></returns>
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();

            // 读取数据信息
            if (m_DataOperator != null)
            {
                //需要读取的数据位置和长度
                if (m_DataOperator.GetExistDatSection(nInstantIndex, iStart, iCount, out lstPos))
                {
                    // 一段一段读取数据
                    long iGetTotalCount = 0;

                    for (int i = 0; i < lstPos.Count; i++)
                    {
                        float[] pXData;
                        float[] pfltData;
                        List<float[]> zData;
                        // Outside real-time mode each call returns 1 or 0, so the total counts the
                        // sections that produced data. For three sections with a nonzero signal
                        // count it is 3, and each entry comes from the same fixed read.
                        iGetTotalCount += ReadStatDataFromFile(nInstantIndex, lstPos[i].nTotalDataPos, lstPos[i].nPerDataCount, out pfltData, out pXData, out zData);
                        // Z data from each section is discarded, leaving lstZData empty.
                        lstXData.Add(pXData);
                        lstYData.Add(pfltData);
                    }

                    return iGetTotalCount;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                // lstPos must still be assigned as an out parameter, so an empty list is returned
                // with a count of 0.
                lstPos = new List<DATAPOS>();

                return 0;
            }
        }
    }
}
