/*
 * Represents a counting signal whose only value is the count held in its AveCountAttri. Outside
 * real time, the stat-reading overrides do not read stored data; they return that count as a
 * single point at x = 0. In real time they defer to the base Signal. Through the parameter
 * interface a caller can read three attribute settings and, with "Average_ReBack", step the count
 * back by one. Every ReBack call clears the can-step-back flag and raises ReBackChanged with the
 * requested direction.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;

namespace ZalneBex
{
    /// <summary>
    /// Carries whether a ReBack request stepped the count back (true) or not (false).
    /// </summary>
    public class ReBackEventArgs : EventArgs
    {
        public bool bReback;
        public ReBackEventArgs(bool isReback)
        {
            bReback = isReback;
        }
    }
    public class AveCountSignal : Signal
    {
        public event EventHandler<ReBackEventArgs> ReBackChanged;

        /// <summary>
        /// The attribute object must be an AveCountAttri, since every accessor below casts
        /// m_SignalAttri to that type.
        /// </summary>
        public AveCountSignal()
            : base()
        {
            //初始化导频信号的属性
            m_SignalAttri = new AveCountAttri();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_AVECOUNT;
            // The header's signal type is kept equal to the attribute's.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;

            m_DataBuffer = new DataBuffer(DataBuffer.STAT_DATA);
        }

        /// <summary>
        /// 获取采样数
        /// </summary>
        /// <returns></returns>
        public int GetAveCount()
        {
            return ((AveCountAttri)m_SignalAttri).m_nAveCount;
        }

        /// <summary>
        /// 设置采样数
        /// </summary>
        /// <param name="count"></param>
        public void SetAveCount(int count)
        {
            ((AveCountAttri)m_SignalAttri).m_nAveCount = count;
        }

        /// <summary>
        /// 获取计次属性
        /// </summary>
        /// <returns></returns>
        public AveCountAttri GetAveCountAttri()
        {
            return (AveCountAttri)m_SignalAttri;
        }

        /// <summary>
        /// 设置是否能时光倒流
        /// </summary>
        /// <param name="bCanReBack"></param>
        public void SetCanReBack(bool bCanReBack)
        {
            ((AveCountAttri)m_SignalAttri).m_bCanReBack = bCanReBack;
        }

        /// <summary>
        /// 设置手动删除数据
        /// </summary>
        /// <param name="bHandDelData"></param>
        public void SetHandDelData(bool bHandDelData)
        {
            ((AveCountAttri)m_SignalAttri).m_bHandDelData = bHandDelData;
        }

        /// <summary>
        /// 设置存储类型
        /// </summary>
        /// <param name="nStoreType">0：上升沿
        /// 1：下降沿
        /// 2：用户定义</param>
        public void SetStoreType(int nStoreType)
        {
            ((AveCountAttri)m_SignalAttri).m_nStoreType = nStoreType;
        }

        public override string GetXUnit()
        {
            return "";

        }
        public override bool SetParamValue(string strParamName, object Value)
        {
            // Only "Average_ReBack" is accepted. Any other name returns false with no side
            // effects. Value must not be null, because it is converted through ToString before
            // parsing.
            if (!strParamName.Equals("Average_ReBack"))
            {
                return false;
            }

            bool bret = ExtFun.ToBool(Value.ToString());

            // True steps the count back; false only clears the flag and raises the event.
            ReBackData(bret);

            return true;
        }

        /// <summary>
        /// 获得计数参数的值
        /// </summary>
        /// <param name="strParamName"></param>
        /// <param name="param"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bret = false;
            Value = null;
            // Each name maps to one attribute field and the result is boxed; "Average_bHandData"
            // returns m_bHandDelData. An unknown name leaves Value null and returns false.
            switch (strParamName)
            {
                case "Average_CanReBack":
                    bret = true;
                    Value = ((AveCountAttri)m_SignalAttri).m_bCanReBack;
                    break;
                case "Average_bHandData":
                    bret = true;
                    Value = ((AveCountAttri)m_SignalAttri).m_bHandDelData;
                    break;
                case "Average_StoreType":
                    bret = true;
                    Value = ((AveCountAttri)m_SignalAttri).m_nStoreType;
                    break;
            }

            return bret;
        }

        public override int GetMaxScreenSize()
        {
            return 1;
        }

        /// <summary>
        /// 从文件中读取统计数据
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="pfltData"></param>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] pfltData, out float[] pXData,out List<float[]> lstzdata)
        {
            // Real-time reads use the base implementation. Otherwise iStart and iCount are ignored
            // and one point comes back: a count of 7 gives Y {7}, X {0}, an empty Z list and a
            // return value of 1.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out pfltData, out pXData, out lstzdata);
            }
            pfltData = new float[1];
            pXData = new float[1];
            lstzdata = new List<float[]>();
            pfltData[0] = this.GetAveCountAttri().m_nAveCount;
            pXData[0] = 0;
            return 1;
        }

        /// <summary>
        /// Reports one point for any requested range, matching the single value the non-real-time
        /// read produces.
        /// </summary>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            return 1;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            // The outputs are created before the null check, so when 0 is returned callers receive
            // empty lists rather than null.
            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();
            lstPos = new List<DATAPOS>();


            if (m_DataOperator == null)
            {
                lstPos = new List<DATAPOS>();
                return 0;
            }
            
            DATAPOS datapos = new DATAPOS();

            float[] pData, pXData;
            List<float[]> lstzdata;

            // The one position entry describes one value per point.
            datapos.nPerDataCount = 1;
            lstPos.Add(datapos);

            // A virtual call; on this non-real-time path it reaches the count-as-point read above,
            // so the lists receive the count as Y and 0 as X.
            ReadStatDataFromFile(nInstantIndex, iStart, iCount, out pData, out pXData, out lstzdata);

            lstXData.Add(pXData);
            lstYData.Add(pData);

            // The local references are dropped once their arrays are in the lists. The Z list from
            // that call is empty and is not passed on.
            pData = null;
            pXData = null;
            lstzdata.Clear();
            lstzdata = null;

            return 1;
        }

        /// <summary>
        /// 时光倒流
        /// </summary>
        /// <param name="bIsReBack"></param>
        protected void ReBackData(bool bIsReBack)
        {
            AveCountAttri attri = m_SignalAttri as AveCountAttri;
            // The flag is cleared in both branches, so anyone reading Average_CanReBack afterwards
            // sees false until SetCanReBack sets it again.
            attri.m_bCanReBack = false;

            if (bIsReBack)
            {
                // Lowers the stored count by one, for example from 5 to 4, and that lower count is
                // what the non-real-time stat read then reports.
                attri.m_nAveCount--;
                FireReback(true);
            }
            else
            {
                FireReback(false);
            }

        }

        /// <summary>
        /// Subscribers run synchronously on the calling thread. With no subscriber attached,
        /// nothing is raised.
        /// </summary>
        protected void FireReback(bool bReback)
        {
            if (ReBackChanged != null)
            {
                ReBackChanged(this, new ReBackEventArgs(bReback));
            }
        }
    }
}
