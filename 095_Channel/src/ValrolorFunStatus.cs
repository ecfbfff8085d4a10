/*
 * Tracks a channel's manual trigger state: single and continuous capture, high store, survey
 * marking, clear-to-zero and store. Two ValrolorParam flag sets are kept. The Change methods write
 * only m_DHStatus and refuse whenever the matching flag is already set in m_ValrolorStatus. Each
 * Press method ORs the two sets. Load fills the counters, the high-store permission and both flag
 * sets from an XML string. Every Enable check needs m_IsEnable, and a pressed clear-to-zero blocks
 * capture, high store, survey and store.
 */
#region using

using System.Xml;
using ObdeVio;

#endregion

namespace Channel
{
    /// <summary>
    /// 手动触发类
    /// </summary>
    public class ValrolorFunStatus
    {
        #region 公有
        /// <summary>
        /// 手动触发快照类型
        /// </summary>
        public const int VALROLOR_TYPE_HAND_SNAP = 0;

        /// <summary>
        /// 手动触发连续抓怕
        /// </summary>
        public const int VALROLOR_TYPE_HAND_SNAPCONTINUE = 1;

        /// <summary>
        /// 高位触发
        /// </summary>
        public const int VALROLOR_TYPE_HAND_HIGHSTORE = 2;

        /// <summary>
        /// 手动标点
        /// </summary>
        public const int VALROLOR_TYPE_HAND_SURVEY = 3;

        /// <summary>
        /// 手动道零
        /// </summary>
        public const int VALROLOR_TYPE_HAND_CLEAR = 4;

        /// <summary>
        /// 手动储存
        /// </summary>
        public const int VALROLOR_TYPE_HAND_STORE = 5;
        #endregion

        #region 私有
        /// <summary>
        /// Element names matched by SetValue against the children of the ValrolorFunc root. Names
        /// are compared exactly, so case matters.
        /// </summary>
        private const string XML_MOOGPARAM = "ValrolorParam";
        private const string XML_DHPARAM = "DHParam";
        private const string XML_SURVEYCOUNT = "SurveySnapCount";
        private const string XML_MOOGFUNC = "ValrolorFunc";
        private const string XML_SHOTCOUNT = "SnapCount";
        private const string XML_STORECOUNT = "StoreCount";
        private const string XML_SURVEYINDEX = "SurveyIndex";
        private const string XML_ALLOWHIGHSTORE = "AllowHighStore";

        /// <summary>
        /// 快照数类型
        /// </summary>
        public const int SnapCountType = 0;

        /// <summary>
        /// 标点数类型
        /// </summary>
        public const int SurveyPointType = 1;

        /// <summary>
        /// 储存点类型
        /// </summary>
        public const int StoreDataCountType = 2;
        #endregion


        #region 成员
        /// <summary>
        /// Starts true, so high store is allowed when the XML has no AllowHighStore element. A
        /// present element enables it only when its text parses to 1.
        /// </summary>
        private bool m_bAllowHighTrig = true;

        /// <summary>
        /// 标点次数
        /// </summary>
        private int m_nSurveyIndex = 0;

        /// <summary>
        /// 快照计数
        /// </summary>
        private int m_nSnapCount = 0;

        /// <summary>
        /// 存储数
        /// </summary>
        private int m_nStoreDataCount = 0;

        /// <summary>
        /// 标点走两次快照
        /// </summary>
        private int m_nSurveySnapShotCount = 0;

        /// <summary>
        /// None of the Change methods here write this set. Its flags are cleared by Reset,
        /// ResetHighStoreStatus and ResetClearZeroStatus, and any set flag blocks the matching
        /// DH-side change.
        /// </summary>
        private ValrolorParam m_ValrolorStatus = new ValrolorParam();

        /// <summary>
        /// DH状态
        /// </summary>
        public ValrolorParam m_DHStatus = new ValrolorParam();

        /// <summary>
        /// 是否允许调用的标记
        /// </summary>
        public bool m_IsEnable;
        #endregion

        /// <summary>
        /// 加载设置文件
        /// </summary>
        /// <param name="xml"></param>
        public void Load(string xml)
        {
            // Only a root element named ValrolorFunc is read. Any other document leaves every member
            // unchanged.
            XmlDocument doc = ObdeVio.ExtFun.ToXmlDoc(xml);
            // SelectSingleNode on the document with a bare name finds the element only if it is
            // the root.
            XmlNode node = doc.SelectSingleNode(XML_MOOGFUNC);
            if (node != null)
            {
                Load(node);
            }
        }

        /// <summary>
        /// Walks every child node, including text or comment nodes. Their names, such as #text,
        /// match no case in SetValue and are skipped.
        /// </summary>
        private void Load(XmlNode node)
        {
            for (int nIndex = 0; nIndex < node.ChildNodes.Count; nIndex++)
            {
                // The element's own node is passed as well as its text, so the two parameter
                // blocks can be parsed by ValrolorParam.Load. The counters use only InnerText.
                SetValue(node.ChildNodes[nIndex], node.ChildNodes[nIndex].Name, node.ChildNodes[nIndex].InnerText);
            }
        }

        #region 成员获取操作
        /// <summary>
        /// 设置成员的值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strName"></param>
        /// <param name="strValue"></param>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // Scratch value for AllowHighStore only. It shares the survey name but does not touch
            // m_nSurveyIndex.
            int nSurveyPoint = 0;

            switch (strName)
            {
                case XML_ALLOWHIGHSTORE:
                    // int.TryParse writes 0 on failure, so text such as "yes" gives false. When an
                    // element repeats, the last occurrence wins for this and every counter below.
                    int.TryParse(strValue, out nSurveyPoint);
                    m_bAllowHighTrig = nSurveyPoint == 1;
                    break;
                case XML_SURVEYINDEX:
                    // A non-numeric value resets the counter to 0 instead of keeping its earlier
                    // value.
                    int.TryParse(strValue, out m_nSurveyIndex);
                    break;
                case XML_SHOTCOUNT:
                    int.TryParse(strValue, out m_nSnapCount);
                    break;
                case XML_STORECOUNT:
                    int.TryParse(strValue, out m_nStoreDataCount);
                    break;
                // Each matching element is handed to ValrolorParam.Load in document order, so a
                // repeated block is loaded again onto the same object.
                case XML_MOOGPARAM:
                    m_ValrolorStatus.Load(node);
                    break;
                case XML_DHPARAM:
                    m_DHStatus.Load(node);
                    break;
                case XML_SURVEYCOUNT:
                    int.TryParse(strValue, out m_nSurveySnapShotCount);
                    break;
            }
        }

        /// <summary>
        /// 获取标点次数
        /// </summary>
        /// <returns></returns>
        public int GetSurveyIndex()
        {
            return m_nSurveyIndex;
        }

        /// <summary>
        /// 获取通道的快照计数
        /// </summary>
        /// <returns></returns>
        public int GetSnapCount()
        {
            return m_nSnapCount;
        }

        /// <summary>
        /// 获取储存点数
        /// </summary>
        /// <returns></returns>
        public int GetStoreDataCount()
        {
            return m_nStoreDataCount;
        }

        /// <summary>
        /// 获取灯塔拍摄两次快照
        /// </summary>
        /// <returns></returns>
        public int GetSurveySnapCount()
        {
            return m_nSurveySnapShotCount;
        }
        #endregion 
        
        #region 公有成员定义
        /// <summary>
        /// 复位
        /// </summary>
        public void Reset()
        {
            // Clears only the two flag sets. The counters, m_bAllowHighTrig and m_IsEnable keep
            // their values.
            m_DHStatus.Reset();
            m_ValrolorStatus.Reset();
        }
        #endregion

        #region 快照定义

        #region 出发快照
        /// <summary>
        /// A single capture is allowed when enabled, with no clear-to-zero and no continuous
        /// capture on either side. It does not look at any single-capture flag.
        /// </summary>
        public bool IsSanpEnable()
        {
            if (!m_IsEnable)
            {
                return false;
            }
            if (IsClearPress())
            {
                return false;
            }
            if (IsSnapContinuePress())
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 连续抓拍
        public bool IsSnapContinueEnable()
        {
            // Continuous capture is refused while m_ValrolorStatus holds it, even if m_DHStatus does
            // not.
            if (m_ValrolorStatus.m_bContinueSnap)
            {
                return false;
            }
            if (IsClearPress())
            {
                return false;
            }
            if (!m_IsEnable)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read by IsSanpEnable, IsSurveyEnable and IsClearEnable, so continuous capture on either
        /// side blocks single capture, survey and clear-to-zero.
        /// </summary>
        public bool IsSnapContinuePress()
        {
            return m_DHStatus.m_bContinueSnap || m_ValrolorStatus.m_bContinueSnap;
        }

        /// <summary>
        /// Returns true whenever the value is written, even if it was already equal. Turning
        /// capture off also needs IsSnapContinueEnable, so it is refused while a clear is pressed
        /// or m_IsEnable is false.
        /// </summary>
        public bool ChangeHandSnapContinueStatus(bool bSnapContinue)
        {
            if (!IsSnapContinueEnable())
            {
                return false;
            }
            if (m_ValrolorStatus.m_bContinueSnap)
            {
                return false;
            }
            // Only the DH side changes. IsSnapContinuePress then reports the OR of both sides.
            m_DHStatus.m_bContinueSnap = bSnapContinue;
            return true;
        }
        #endregion
        #endregion

        #region 高位触发
        /// <summary>
        /// A high store already pressed on either side makes this false, so a second request is not
        /// enabled.
        /// </summary>
        public bool IsHighStoreEnable()
        {
            if (!m_IsEnable)
            {
                return false;
            }
            if (IsHighStorePress())
            {
                return false;
            }
            if (IsClearPress())
            {
                return false;
            }
            if (!m_bAllowHighTrig)
            {
                return false;
            }
            return true;
        }

        public bool IsHighStorePress()
        {
            return m_DHStatus.m_bHighStore || m_ValrolorStatus.m_bHighStore;
        }

        public bool ChangeToHandHighStore()
        {
            // A repeated request returns true here before IsHighStoreEnable runs. That check would
            // now be false because IsHighStorePress sees this same flag.
            if (m_DHStatus.m_bHighStore)
            {
                return true;
            }
            if (!IsHighStoreEnable())
            {
                return false;
            }
            if (m_ValrolorStatus.m_bHighStore)
            {
                return false;
            }
            m_DHStatus.m_bHighStore = true;
            return true;
        }

        public void ResetHighStoreStatus()
        {
            m_DHStatus.m_bHighStore = false;
            // Clears both sides, including the m_ValrolorStatus flag that ChangeToHandHighStore never
            // sets.
            m_ValrolorStatus.m_bHighStore = false;
        }
        #endregion

        #region 手动标点
        /// <summary>
        /// Does not test m_DHStatus.m_bSurvey, so a DH-side survey can still be switched off here.
        /// </summary>
        public bool IsSurveyEnable()
        {
            if (!m_IsEnable)
            {
                return false;
            }
            if (IsClearPress())
            {
                return false;
            }
            if (IsSnapContinuePress())
            {
                return false;
            }
            if (m_ValrolorStatus.m_bSurvey)
            {
                return false;
            }
            return true;
        }

        public bool IsSurveyPress()
        {
            return m_DHStatus.m_bSurvey || m_ValrolorStatus.m_bSurvey;
        }

        public bool ChangeHandSurveyStatus(bool bSurvey)
        {
            // A request that matches the current DH value succeeds without any checks and leaves
            // m_nSurveyIndex unchanged.
            if (m_DHStatus.m_bSurvey == bSurvey)
            {
                return true;
            }
            if (!IsSurveyEnable())
            {
                return false;
            }
            if (m_ValrolorStatus.m_bSurvey)
            {
                return false;
            }
            m_DHStatus.m_bSurvey = bSurvey;
            if (bSurvey)
            {
                // Counts only false-to-true changes. Starting at 0, setting true gives 1, setting
                // true again stays 1, false leaves it at 1, and true again gives 2.
                m_nSurveyIndex++;
            }
            return true;
        }
        #endregion

        #region 手动道零
        /// <summary>
        /// Blocked by continuous capture, high store or store on either side. A survey in progress
        /// does not block it.
        /// </summary>
        public bool IsClearEnable()
        {
            if (IsSnapContinuePress())
            {
                return false;
            }
            if (IsHighStorePress())
            {
                return false;
            }
            if (IsStorePress())
            {
                return false;
            }
            if (!m_IsEnable)
            {
                return false;
            }
            return true;
        }

        public bool IsClearPress()
        {
            return m_DHStatus.m_bClearZero || m_ValrolorStatus.m_bClearZero;
        }

        /// <summary>
        /// Same pattern as ChangeToHandHighStore: a repeated request succeeds early, and a new one
        /// needs IsClearEnable. Once set, only ResetClearZeroStatus or Reset releases it.
        /// </summary>
        public bool ChangeToHandClearZero()
        {
            if (m_DHStatus.m_bClearZero)
            {
                return true;
            }
            if (!IsClearEnable())
            {
                return false;
            }
            if (m_ValrolorStatus.m_bClearZero)
            {
                return false;
            }
            m_DHStatus.m_bClearZero = true;
            return true;
        }

        public void ResetClearZeroStatus()
        {
            // Both sides are cleared, so capture, survey, high store and store can be enabled
            // again if nothing else blocks them.
            m_DHStatus.m_bClearZero = false;
            m_ValrolorStatus.m_bClearZero = false;
        }
        #endregion

        #region 手动储存
        /// <summary>
        /// Does not test m_DHStatus.m_bStore, so while a DH-side store is held this stays true and
        /// the store can be released.
        /// </summary>
        public bool IsStoreEnable()
        {
            if (m_ValrolorStatus.m_bStore)
            {
                return false;
            }
            if (!m_IsEnable)
            {
                return false;
            }
            if (IsClearPress())
            {
                return false;
            }
            return true;
        }

        public bool IsStorePress()
        {
            return m_DHStatus.m_bStore || m_ValrolorStatus.m_bStore;
        }

        /// <summary>
        /// Returns true for any permitted write, including one that leaves the value unchanged.
        /// </summary>
        public bool ChangeHandStoreStatus(bool bStore)
        {
            if (!IsStoreEnable())
            {
                return false;
            }
            if (m_ValrolorStatus.m_bStore)
            {
                return false;
            }
            // As with continuous capture, releasing a store goes through IsStoreEnable. Any
            // m_ValrolorStatus store flag or pressed clear blocks both setting and releasing.
            m_DHStatus.m_bStore = bStore;
            return true;
        }
        #endregion
    }
}
