/*
 * Holds the tuning state: the channel list, the collected TuneInfo records, copies of the
 * reference and response data saved by SetMaxIndicatorData, and a count of force-ratio
 * recalculations. GetMainRatio goes through the first accepted TuneInfo.
 */
using System;
using System.Collections.Generic;
using PelviFen;
using ObdeVio;

namespace MilaRix
{
    public class TuneModuleCfgMgr
    {
        private List<TuneInfo> m_lstTuneInfo;
        private float[] m_refData;
        private float[] m_responseData;
        private int m_RecalForceRatioNum;

        public List<PurityChannelItem> ChannelItems;

        public TuneModuleCfgMgr()
        {
            m_lstTuneInfo = new List<TuneInfo>();
            ChannelItems = new List<PurityChannelItem>();
            m_RecalForceRatioNum = 0;
        }

        public void SetSignalSourceParam(List<PurityChannelItem> channelItems)
        {
            // The list is copied, but the PurityChannelItem objects are shared with the caller.
            ChannelItems.Clear();
            foreach (var item in channelItems)
            {
                ChannelItems.Add(item);
            }
        }

        /// <summary>
        /// Each call adds one; the overload below sets the count directly, for example back to 0.
        /// </summary>
        public void SetRecalNum()
        {
            m_RecalForceRatioNum++;
        }

        public void SetRecalNum(int num)
        {
            m_RecalForceRatioNum = num;
        }

        public int GetRecalNum()
        {
            return m_RecalForceRatioNum;
        }

        public void AddTuneInfo(TuneInfo info)
        {
            m_lstTuneInfo.Add(info);
        }

        public List<TuneInfo> GetTuneInfo()
        {
            return m_lstTuneInfo;
        }

        /// <summary>
        /// First accepted record in insertion order, or null if none is accepted.
        /// </summary>
        public TuneInfo GetAcceptTuneInfo()
        {
            TuneInfo myRet = null;

            foreach (var info in m_lstTuneInfo)
            {
                if (info.GetIsAccept())
                {
                    myRet = info;
                    break;
                }
            }

            return myRet;
        }

        public void SetMaxIndicatorData(float[] refData, float[] responseData)
        {
            // Copies are taken so that later reuse of the caller's buffers leaves the stored data
            // unchanged. Until the first call, both getters return null.
            m_refData = new float[refData.Length];
            m_responseData = new float[responseData.Length];

            Array.Copy(refData, 0, m_refData, 0, refData.Length);
            Array.Copy(responseData, 0, m_responseData, 0, responseData.Length);
        }

        public float[] GetRefData()
        {
            return m_refData;
        }

        public float[] GetResponseData()
        {
            return m_responseData;
        }

        public float GetMainRatio()
        {
            // Throws when no TuneInfo is accepted, because GetAcceptTuneInfo then returns null.
            return GetAcceptTuneInfo().GetMainRatio();
        }
    }
}
