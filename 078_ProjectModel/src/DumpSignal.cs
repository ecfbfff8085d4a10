/*
 * Signal type for the damping calculation. It owns a DumpAttri as its attributes and exposes the
 * frequency and damping result both as a fixed two-point data set and as named parameters. Nothing
 * is read from a file: ReadStatDataFromFile and GetReadStatDataCount both report two points
 * whatever arguments they get.
 */
using System.Collections.Generic;
using Algorithm;
using ObdeVio;

namespace ProjectModel
{
    /// <summary>
    ///阻尼算法的信号处理类，包括属性、数据处理
    /// </summary>
    public class DumpSignal : Signal
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DumpSignal()
        {
            // The attributes and the header both carry the damping type. The buffer is sized for
            // the two points, and m_IsInside and m_IsStoreData are cleared.
            m_SignalAttri = new DumpAttri();
            m_SignalAttri.m_SignalType = DumpDefine.Signal_Type_Dump;
            m_Header = new SignalHeader();
            m_Header.m_SignalType = DumpDefine.Signal_Type_Dump;
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = false;
        }

        /// <summary>
        /// 获取阻尼计算属性
        /// </summary>
        /// <returns>阻尼计算属性 </returns>
        public DumpAttri GetDumpAttri()
        {
            // Returns null if m_SignalAttri has been replaced by another type; the constructor
            // sets a DumpAttri.
            return m_SignalAttri as DumpAttri;
        }

        #region 计算类

        /// <summary>
        /// 阻尼处理
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        /// <param name="lstzdata"></param>
        /// <returns></returns>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            // Arguments are ignored. The points are (Freq, 0) and (0, CalResult), so Freq 5 and
            // CalResult 3 give X {5, 0} and Y {0, 3}, along with an empty z list.
            lstXData = new float[2];
            lstXData[0] = GetDumpAttri().Freq;
            lstYData = new float[2];
            lstYData[0] = 0;
            lstXData[1] = 0;
            lstYData[1] = GetDumpAttri().CalResult;
            lstzdata = new List<float[]>();
            // Always 2, matching GetReadStatDataCount.
            return lstXData.Length;
        }

        /// <summary>
        /// 获得参数值
        /// </summary>
        public override bool GetParamValue(string paramName, object param, out object value)
        {
            value = null;
            // The three damping names return boxed values, which are never null, so they yield
            // true. Other names go to the base and succeed only if it sets a non-null value; its
            // return value is ignored.
            switch (paramName)
            {
                case "CalResult":
                    value = GetDumpAttri().CalResult;
                    break;
                case "Freq":
                    value = GetDumpAttri().Freq;
                    break;
                case "Digits":
                    value = GetDumpAttri().Digits;
                    break;
                default:
                    base.GetParamValue(paramName, param, out value);
                    break;
            }
            return value != null;
        }
        /// <summary>
        /// 获取读取的数据个数
        /// </summary>
        /// <param name="start">数据来源的开始点</param>
        /// <param name="count">原始数据个数</param>
        /// <returns>数据个数</returns>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            // Fixed at 2 whatever range is asked for.
            return 2;
        }
        #endregion
    }
}
