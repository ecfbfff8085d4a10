/*
 * Holds the running average count for the shear wave measurement as a single stored value, exposed
 * through string-named parameters. Setting "Average_ReBack" runs a rollback: the can-rollback flag
 * is cleared, the count drops by one if the rollback was accepted, and ReBackChanged is raised.
 * Outside real-time mode, both stat read methods return one point whose Y value is the current
 * count, so viewers show a single number. In real-time mode they defer to the base Signal.
 */
using System;
using System.Collections.Generic;
using ObdeVio;


namespace Algorithm
{
    /// <summary>
    /// 剪切波计数类
    /// </summary>
    public class ShearWaveAveCountSignal : Signal
    {
        /// <summary>
        /// 撤退事件
        /// </summary>
        public event EventHandler<ShearWaveReBackEventArgs> ReBackChanged;

        #region Constructors and Destructors

        public ShearWaveAveCountSignal()
        {
            m_SignalAttri = new ShearWaveAveCountAttri();
            // The header and the attribute are stamped with the same type code so both report one
            // signal type.
            m_SignalAttri.m_SignalType = 195;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
            m_DataBuffer = new DataBuffer(2);
        }
        #endregion

        public int GetAveCount()
        {
            return (m_SignalAttri as ShearWaveAveCountAttri).m_nAveCount;
        }
        public void SetAveCount(int count)
        {
            (m_SignalAttri as ShearWaveAveCountAttri).m_nAveCount = count;
        }
        public ShearWaveAveCountAttri GetAveCountAttri()
        {
            return (ShearWaveAveCountAttri)m_SignalAttri;
        }
        public void SetCanReBack(bool bCanReBack)
        {
            (m_SignalAttri as ShearWaveAveCountAttri).m_bCanReBack = bCanReBack;
        }

        public void SetHandDelData(bool bHandDelData)
        {
            (m_SignalAttri as ShearWaveAveCountAttri).m_bHandDelData = bHandDelData;
        }
        public void SetStoreType(int nStoreType)
        {
            (m_SignalAttri as ShearWaveAveCountAttri).m_nStoreType = nStoreType;
        }
        public override string GetXUnit()
        {
            return "";
        }
        /// <summary>
        /// Only "Average_ReBack" is handled; any other name returns false and changes nothing.
        /// Value must be non-null because ToString is called on it.
        /// </summary>
        public override bool SetParamValue(string strParamName, object Value)
        {
            if (strParamName.Equals("Average_ReBack"))
            {
                bool bIsReBack = ExtFun.ToBool(Value.ToString());
                ReBackData(bIsReBack);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unknown names return false with Value left null. The three known names return the
        /// current attribute field boxed as an object.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bFind = false;
            Value = null;

            switch (strParamName)
            {
                case "Average_CanReBack":
                    bFind = true;
                    Value = (m_SignalAttri as ShearWaveAveCountAttri).m_bCanReBack;
                    break;
                case "Average_bHandData":
                    bFind = true;
                    Value = (m_SignalAttri as ShearWaveAveCountAttri).m_bHandDelData;
                    break;
                case "Average_StoreType":
                    bFind = true;
                    Value = (m_SignalAttri as ShearWaveAveCountAttri).m_nStoreType;
                    break;
            }
            return bFind;
        }
        public override int GetMaxScreenSize()
        {
            return 1;
        }
        /// <summary>
        /// 从文件读取平均数据 
        /// </summary>
        /// <param name="nInstantIndex">瞬时数据序号</param>
        /// <param name="iStart">开始点</param>
        /// <param name="iCount">数据个数</param>
        /// <param name="pfltData">返回平均次数</param>
        /// <param name="pXData">返回X数据内容</param>
        /// <param name="lstzdata">返回Z数据内容</param>
        /// <returns>返回取得数据个数</returns>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] pfltData, out float[] pXData, out List<float[]> lstzdata)
        {
            // Real-time reads go to the base implementation; only stored (non-real-time) reads are
            // reduced to the single count value.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out pfltData, out pXData, out lstzdata);
            }
            // Builds one point: for an average count of 12, pfltData is [12], pXData is [0], the Z
            // list is empty and the method returns 1.
            pfltData = new float[1];
            pXData = new float[1];
            lstzdata = new List<float[]>();
            pfltData[0] = GetAveCountAttri().m_nAveCount;
            pXData[0] = 0;
            return 1;
        }

        /// <summary>
        /// Always one point, matching what ReadStatDataFromFile returns outside real-time mode.
        /// </summary>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            return 1;
        }
        /// <summary>
        /// Wraps the single-point read in the list-based format: one DATAPOS with a per-data count
        /// of 1, one Y array and one X array. Without a data operator it returns 0 and leaves all
        /// four lists empty.
        /// </summary>
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();
            lstPos = new List<DATAPOS>();
            if (m_DataOperator == null)
            {
                lstPos = new List<DATAPOS>();
                return 0;
            }
            DATAPOS pos = new DATAPOS();
            pos.nPerDataCount = 1;
            lstPos.Add(pos);

            float[] pyData;
            float[] pxData;
            List<float[]> pzData;
            // This runs on the non-real-time path, so the nested call also takes its non-real-time
            // branch and returns the count point with an empty Z list.
            ReadStatDataFromFile(nInstantIndex, iStart, iCount, out pyData, out pxData, out pzData);
            lstXData.Add(pxData);
            lstYData.Add(pyData);
            pyData = null;
            pxData = null;
            // The Z list from the nested read is empty and is discarded, so lstZData stays empty.
            pzData.Clear();
            pzData = null;
            return 1;
        }
        /// <summary>
        /// The can-rollback flag is cleared on both paths, so another rollback is only offered
        /// after SetCanReBack(true) is called again. With a count of 10 and bIsReBack true, the
        /// count becomes 9 and handlers receive true. With false, the count stays 10 and handlers
        /// receive false.
        /// </summary>
        protected void ReBackData(bool bIsReBack)
        {
            ShearWaveAveCountAttri attri = m_SignalAttri as ShearWaveAveCountAttri;
            attri.m_bCanReBack = false;
            if (bIsReBack)
            {
                attri.m_nAveCount--;
                FireReback(true);
            }
            else
            {
                FireReback(false);
            }
        }
        /// <summary>
        /// With no subscribers, nothing happens and no event args are created.
        /// </summary>
        protected void FireReback(bool bReback)
        {
            if (ReBackChanged != null)
            {
                ReBackChanged(this, new ShearWaveReBackEventArgs(bReback));
            }
        }
    }
}
