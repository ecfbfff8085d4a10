/*
 * Holds the settings of the batch value alarm check: a channel number, trigger and output hold
 * times, an alarm threshold, an output level and a map from group channel ID to selected signal
 * IDs. IsSameParam compares every field including the map, and Clone copies it. SaveLayOut and
 * LoadLayOut write and read the fields as child elements of an XML node, with the map packed into
 * one string. LoadLayOut parses exactly the text SaveLayOut writes, so the two must change
 * together.
 */
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class BatchvalCalParam
    {
        public const string XML_ALGPARAM = "BatchvalCalParam";
        protected const string XML_UNIT = "Unit";
        protected const string XML_CHANNELID = "ChannelID";
        protected const string XML_TRIGKEEPTIME = "TrigKeepTime";
        protected const string XML_ALARMVALUE = "AlarmValue";
        protected const string XML_OUTTYPEVALUE = "OutTypeValue";
        protected const string XML_OUTKEEPTIME = "OutKeepTime";
        protected const string XML_DELTATIME = "DeltaTime";
        protected const string XML_SELCHN = "SelChn";

        public string m_strUnit;
        public int m_nChannelID;
        public double m_dTrigKeepTime;
        public double m_dAlarmValue;
        public int m_nOutTypeValue;
        public double m_dOutKeepTime;
        public double m_dDeltaTime;
        /// <summary>
        /// Key is a group channel ID and value is the ordered list of signal IDs selected in it;
        /// the order matters to IsSameSelChn.
        /// </summary>
        public Dictionary<int, List<int>> m_lstSelChn = new Dictionary<int, List<int>>();

        public BatchvalCalParam()
        {
            m_nChannelID = 0;
            m_dTrigKeepTime = 2000;
            m_dAlarmValue = 250;
            m_nOutTypeValue = 1;
            m_dOutKeepTime = 5000;
            m_dDeltaTime = 1;

            m_strUnit = MultiLanguage.GetText(52994); //"秒（s）";
        }

        /// <summary>
        /// 与param比较是否相同参数
        /// </summary>
        public bool IsSameParam(BatchvalCalParam param)
        {
            if (m_strUnit != param.m_strUnit
                || m_nChannelID != param.m_nChannelID
                || m_dTrigKeepTime != param.m_dTrigKeepTime
                || m_dAlarmValue != param.m_dAlarmValue
                || m_nOutTypeValue != param.m_nOutTypeValue
                || m_dOutKeepTime != param.m_dOutKeepTime
                || m_dDeltaTime != param.m_dDeltaTime
                || !IsSameSelChn(param.m_lstSelChn))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps are equal when they have the same count and each key here exists in other with a
        /// list of equal length and equal elements in the same order, so {1:[2,3]} and {1:[3,2]}
        /// differ. Because the counts match and every key here is found in other, other cannot hold
        /// an extra key.
        /// </summary>
        private bool IsSameSelChn(Dictionary<int, List<int>> other)
        {
            if (m_lstSelChn.Count != other.Count)
            {
                return false;
            }

            foreach (var item in m_lstSelChn)
            {
                List<int> lst;
                if (!other.TryGetValue(item.Key, out lst) || lst.Count != item.Value.Count)
                {
                    return false;
                }
                for (int i = 0; i < lst.Count; i++)
                {
                    if (lst[i] != item.Value[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public BatchvalCalParam Clone()
        {
            // MemberwiseClone copies the value fields and the unit string reference; the
            // dictionary is then replaced so adding or removing groups on the clone does not touch
            // this instance.
            var param = (BatchvalCalParam)MemberwiseClone();
            param.m_lstSelChn = new Dictionary<int, List<int>>();

            foreach (var item in m_lstSelChn)
            {
                // The List<int> values are added as the same instances, so editing a group's list
                // through the clone also changes the original.
                param.m_lstSelChn.Add(item.Key, item.Value);
            }
            return param;
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        public void SaveLayOut(XmlElement node)
        {
            node.AddChild(XML_UNIT, m_strUnit);
            node.AddChild(XML_CHANNELID, m_nChannelID);
            node.AddChild(XML_TRIGKEEPTIME, m_dTrigKeepTime);
            node.AddChild(XML_ALARMVALUE, m_dAlarmValue);
            node.AddChild(XML_OUTTYPEVALUE, m_nOutTypeValue);
            node.AddChild(XML_OUTKEEPTIME, m_dOutKeepTime);
            node.AddChild(XML_DELTATIME, m_dDeltaTime);

            // Each group is written as its key, then each signal ID followed by a comma, then a
            // semicolon: {3:[1,4], 5:[]} gives "3,1,4,;5,;".
            string strTmp = "";
            string strSignalID;
            foreach (var item in m_lstSelChn)
            {
                strSignalID = "";
                foreach (var signalID in item.Value)
                {
                    strSignalID += signalID + ",";
                }

                strTmp += item.Key + "," + strSignalID + ";";
            }
            node.AddChild(XML_SELCHN, strTmp);
        }

        /// <summary>
        /// 载入配置
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            node.GetValue(XML_UNIT, ref m_strUnit);
            node.GetValue(XML_CHANNELID, ref m_nChannelID);
            node.GetValue(XML_TRIGKEEPTIME, ref m_dTrigKeepTime);
            node.GetValue(XML_ALARMVALUE, ref m_dAlarmValue);
            node.GetValue(XML_OUTTYPEVALUE, ref m_nOutTypeValue);
            node.GetValue(XML_OUTKEEPTIME, ref m_dOutKeepTime);
            node.GetValue(XML_DELTATIME, ref m_dDeltaTime);

            // Cleared before parsing so the loaded groups replace those already held rather than
            // joining them.
            m_lstSelChn.Clear();
            string strTmp = "";
            node.GetValue(XML_SELCHN, ref strTmp);
            // "3,1,4,;5,;" splits into "3,1,4,", "5," and a trailing empty piece, which is
            // skipped.
            string[] segs = strTmp.Split(';');
            foreach (var seg in segs)
            {
                if (string.IsNullOrEmpty(seg))
                {
                    continue;
                }

                string[] signals = seg.Split(',');
                // A segment "5," splits into "5" and "", length 2, so it still loads as group 5
                // with an empty list; a segment with no comma is dropped.
                if (signals.Length < 2)
                {
                    continue;
                }

                // int.Parse throws on non-numeric text and a repeated group key makes Add throw,
                // so malformed text stops the load partway, with the earlier fields already set.
                int nGroupChnID = int.Parse(signals[0]);
                List<int> lChnID = new List<int>();
                for (int i = 1; i < signals.Length; i++)
                {
                    if (string.IsNullOrEmpty(signals[i]))
                    {
                        continue;
                    }
                    lChnID.Add(int.Parse(signals[i]));
                }
                m_lstSelChn.Add(nGroupChnID, lChnID);
            }
        }

    }
}
