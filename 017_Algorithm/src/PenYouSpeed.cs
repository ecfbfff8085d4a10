/*
 * Angle-based signal types and the attribute object they share. InjectionSignal maps sample
 * indices to angles, and in real-time mode reads raw blocks itself rather than deferring to the
 * base Signal. InjAveValueSignal and CycleTimesSignal read statistics the same way: in real-time
 * mode they build one X value and fetch statistics through AlgoUtil, otherwise the base class
 * handles the read. PenYouAttri carries a PenYouParam that is saved, loaded and cloned together
 * with the base attributes.
 */
using System.Collections.Generic;
using System.Xml;
using ZalneBex;

namespace Algorithm
{
    public class InjectionSignal : Signal
    {
        public override string GetXUnit()
        {
            return "°";
        }
        public PenYouAttri GetPenYouAttri()
        {
            // The as-cast yields null when the attribute is another type, so CalXData and
            // GetParamValue would then throw a NullReferenceException.
            return m_SignalAttri as PenYouAttri;
        }
        public override int GetMaxScreenSize()
        {
            return 3600;
        }
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            }
            else
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            // X values depend only on the start offset and sample count, so they are rebuilt from
            // the count the reader actually returned, not the count requested.
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }
        #region X轴数据处理
        /// <summary>
        /// 计算X数据
        /// </summary>
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            float step = 0.1f;

            // A fresh array always replaces whatever the caller passed in; a count of zero yields
            // an empty array.
            lstXData = new float[nCount];
            int i = 0;
            for (; i < nCount; i++)
            {
                // Each sample is 0.1 degree from the next, offset by the start angle: with iStart
                // 100 and a start angle of 30, the first X is 100 * 0.1 + 30 = 40, and 3600
                // samples span 360 degrees.
                lstXData[i] = (iStart + i) * step + GetPenYouAttri().m_PenYouParam.m_StartAngle;
            }

            return nCount;
        }
        #endregion

        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool ret = false;
            switch (strParamName)
            {
                case "InjectStartAngle":
                    Value = GetPenYouAttri().m_PenYouParam.m_StartAngle;
                    ret = true;
                    break;
                default:
                    // Names other than InjectStartAngle return false, and Value is still set
                    // because out parameters must be assigned.
                    Value = "";
                    break;
            }
            return ret;
        }
    }

    public class InjAveValueSignal : Signal
    {
        public PenYouAttri GetSpeedAttri()
        {
            // Unlike the as-cast in InjectionSignal, this direct cast throws InvalidCastException
            // when the attribute is not a PenYouAttri.
            return (PenYouAttri)m_SignalAttri;
        }

        public override long ReadStatDataFromFile(int instantIndex, long start, long count, out float[] lstYData, out float[] lstXData,out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                // In real-time mode the requested count is ignored: one X value at index 0 is
                // built, and AlgoUtil then reads one statistic starting at start.
                count = 1;
                lstXData = null;
                CalXData(0, 1, ref lstXData);
            }
            else
            {
                return base.ReadStatDataFromFile(instantIndex, start, count, out lstYData, out lstXData,out lstzdata);
            }

            count = AlgoUtil.ReadStatDataFromFile(m_DataOperator, 0, start, count, out lstYData,out lstzdata);
            return count;
        }
    }

    public class CycleTimesSignal : Signal
    {
        public CycleTimesSignal()
        {
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(2);
            // Giving this signal its own PenYouAttri means its attributes save, load and clone
            // with a PenYouParam like the other signals here.
            m_SignalAttri = new PenYouAttri();
            m_SignalAttri.m_SignalType = ZalneBex.Algorithm.AlgoCommon.AlgoType.ANGLESIGNAL;
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_IsInside = false;
        }

        public override long ReadStatDataFromFile(int instantIndex, long start, long count, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                count = 1;
                lstXData = null;
                CalXData(0, 1, ref lstXData);
            }
            else
            {
                return base.ReadStatDataFromFile(instantIndex, start, count, out lstYData, out lstXData, out lstzdata);
            }

            count = AlgoUtil.ReadStatDataFromFile(m_DataOperator, 0, start, count, out lstYData, out lstzdata);
            return count;
        }

    }


    public class PenYouAttri : SignalAttri
    {
        public PenYouParam m_PenYouParam = new PenYouParam();
        public override void SaveSignalAttri(XmlElement node)
        {
             m_PenYouParam.SaveAlgParam(node);
             base.SaveSignalAttri(node);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
           
                // If the PenYouParam child is absent, the current parameters stay as they are, and
                // the base attributes still load.
                XmlNode paramNode = node.SelectSingleNode("PenYouParam");
                if (paramNode != null)
                {
                    m_PenYouParam.ReadAlgParam(paramNode);
                }
            
            base.LoadSignalAttri(node);
        }

        public override SignalAttri Clone()
        {
            // The cast depends on base Clone returning a PenYouAttri; the parameter object is then
            // replaced by its own Clone so the copy does not hold the same reference.
            PenYouAttri attri = (PenYouAttri)base.Clone();
            attri.m_PenYouParam = m_PenYouParam.Clone();
            
            return attri;
        }
    }
}
