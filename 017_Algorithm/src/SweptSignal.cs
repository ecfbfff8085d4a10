/*
 * Represents a swept-frequency signal whose data is one block of frequency/value pairs. The
 * constructor installs swept-specific header and attribute objects that the typed getters later
 * cast back, so those casts rely on the constructor's setup. Processing parameters live in the
 * attributes' m_SweptAlgParam: GetParamValue reads them by name, and SetAlgParam replaces them.
 * m_OutDataCount fixes both the screen size and the expected record layout in
 * ReadBlockDataFromFile. Real-time signals defer to the base reader; otherwise one stored block is
 * split into X and Y arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using FlowDesigner;

using AnalysisInterface;


using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using FlowDesigner;
using TalveDor;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 扫频相关信号类。
    /// </summary>
    public class SweptSignal : Signal
    {
        #region 构造函数

        /// <summary>
        /// Creates a new instance of the <see cref="SweptSignal"/> class.
        /// </summary>
        public SweptSignal()
        {

            //头和属性一定要先管理，否则创建派生类时，可能会在子类管理头属性前调用析构函数        
            m_Header = new SweptHeader();
            m_SignalAttri = new SweptAttri();
            m_SignalAttri.m_SignalType = 34;
            // The header takes its type from the attributes, so the two objects always report the
            // same signal type.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            // The buffer is created for one block, which matches GetBlockDataIndex mapping every
            // request to block 0.
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
                      
        }

        #endregion

        #region 函数 InitMemoryBufferCount
        /// <summary>
        /// 初始化数据缓存。
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            if (m_Query != null)
                m_Query.GetBlockBufferCount();
            // The block buffer size is set whether or not a query object exists.
            m_DataBuffer.SetBlockBufferSize( 2,0);
        }
        #endregion

        #region 函数 GetSweptAttri
        /// <summary>
        /// 获取扫频属性。
        /// </summary>
        public SweptAttri GetSweptAttri()
        {
            // The cast succeeds only because the constructor assigned a SweptAttri; a subclass
            // that swaps m_SignalAttri for another type would make this throw.
            return (SweptAttri)m_SignalAttri;
        }

        #endregion

        #region 函数 GetSweptHeader
        /// <summary>
        /// 获取扫频头。
        /// </summary>
        public SweptHeader GetSweptHeader()
        {
            return (SweptHeader)m_Header;
        }
        #endregion

        #region 函数 GetBlockDataIndex
        /// <summary>
        /// 根据瞬时索引和位置。
        /// </summary>
        /// <param name="nInstantIndex">瞬时索引.</param>
        /// <param name="nPos">位置.</param>
        /// <returns>返回数值。</returns>
        public override int GetBlockDataIndex(int nInstantIndex, double nPos)
        {
            // Every instant and position maps to block 0, since the signal holds a single block.
            return 0; //很简单，一个块，不用操心
        }
        #endregion
        #region 函数 SetAlgParam
        /// <summary>
        /// 设置处理参数。
        /// </summary>
        /// <param name="alg">扫频处理参数.</param>
        public void SetAlgParam(SweptAlgParam alg)
        {
            // The current calculation method is saved before the replacement, so the method
            // carried by the incoming parameter is discarded and the old one restored.
            SaoPinCalMethod method = GetSweptAttri().m_SweptAlgParam.m_CalMethod;
            GetSweptAttri().m_SweptAlgParam = alg.Clone();
            GetSweptAttri().m_SweptAlgParam.m_CalMethod = method;
            // The change is raised only after the new parameters and the restored method are both
            // in place.
            FireBlockSizeChanged();
        }
        #endregion

        #region 函数 GetParamValue
        /// <summary>
        /// 获取扫频参数值。
        /// </summary>
        /// <param name="strParamName">参数名。</param>
        /// <param name="param">参数。</param>
        /// <param name="Value">值。</param>
        /// <returns>成功则返回真，否则返回假。</returns>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bOk = false;
            Value = null;
            // Unknown names leave Value null and return false.
            switch (strParamName)
            {
                case "SaoMinFreq":
                    Value = GetSweptAttri().m_SweptAlgParam.StartFreq;
                    bOk = true;
                    break;
                case "SaoMaxFreq":
                    Value = GetSweptAttri().m_SweptAlgParam.EndFreq;
                    bOk = true;
                    break;
                case "SweptDirection":
                     Value = GetSweptAttri().m_SweptAlgParam.m_nSweptDirection;
                     bOk = true;
                    break;
                case "SweptType":
                    Value = GetSweptAttri().m_SweptAlgParam.SweptType;
                    bOk = true;
                    break;
                case "SpectrumLines":
                    Value = GetSweptAttri().m_SweptAlgParam.SpectrumLines;
                    bOk = true;
                    break;
                case "SweptRapidity":  //扫频速率
                    Value = GetSweptAttri().m_SweptAlgParam.m_fltSweptRapidity;
                    bOk = true;
                    break;
            }
            return bOk;
        }
        #endregion

        #region 获取最大屏幕点数
        /// <summary>
        /// 获取最大屏幕点数。
        /// </summary>
        public override int GetMaxScreenSize()
        {
            // The screen size equals m_OutDataCount, the same count that sets the record length
            // read from file.
            return GetSweptAttri().m_SweptAlgParam.m_OutDataCount;
        }
        #endregion

        #region 函数 GetXUnit
        /// <summary>
        /// 获取X轴单位。
        /// </summary>
        /// <returns>X轴单位。</returns>
        public override string GetXUnit()
        {
            return "Hz"; ;
        }
        #endregion
        #region 返回数据块

        /// <summary>
        /// 从数据文件中读取块数据和频率。
        /// </summary>
        /// <param name="nBlockIndex">序号。</param>
        /// <param name="iStart">起始位置。</param>
        /// <param name="nCount">数据点数。</param>
        /// <param name="lstYData">数据数组。</param>
        /// <param name="lstXData">频率数组。</param>
        /// <returns>返回读取的数据点数，失败返回0。</returns>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            SweptAlgParam a = GetSweptAttri().m_SweptAlgParam;
            int i, res = 0;
            byte[] temp;
            float[] fData;
            int nTemp;
            List<float> m_yData, m_Freq;
            // The requested block index is overwritten because this signal stores only block 0.
            nBlockIndex = 0;
            if (!m_SignalAttri.m_IsRealTime)
            {
                _ = m_SignalAttri.m_AnalysisBlockSize; //nBlockSize
                GetSampleFreq();
                temp = null;
                nTemp = m_DataOperator.ReadBlockData(nBlockIndex, out temp, 0);
                // The record must be exactly m_OutDataCount frequencies followed by m_OutDataCount
                // values, 4 bytes per float. For example, a count of 3 requires 24 bytes.
                if (nTemp != 0 && temp.Length == a.m_OutDataCount * 4 * 2)
                {
                    fData = new float[a.m_OutDataCount * 2];
                    Buffer.BlockCopy(temp, 0, fData, 0, a.m_OutDataCount * 2 * 4);
                    m_yData = new List<float>();
                    m_Freq = new List<float>();
                    for (i = 0; i < a.m_OutDataCount; i++)
                    {
                        // Zero-frequency slots are skipped. With frequencies [0, 10, 20] and
                        // values [a, b, c], this returns 2, with X = [10, 20] and Y = [b, c].
                        if (Math.Abs(fData[i]) == 0)
                            continue;
                        m_Freq.Add(fData[i]);
                        // The value paired with frequency i sits m_OutDataCount floats later, in
                        // the second half of the record.
                        m_yData.Add(fData[i + a.m_OutDataCount]);
                        res++;
                    }
                    lstYData = m_yData.ToArray();
                    lstXData = m_Freq.ToArray();
                    return res;
                }
            }
            else
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            // Reached when the read fails or the length check fails: arrays the caller passed in
            // are kept, null ones become empty, and 0 is returned.
            if (lstYData == null)
                lstYData = new float[0];
            if (lstXData == null)
                lstXData = new float[0];
            return 0;
        }
        #endregion
    }
}
