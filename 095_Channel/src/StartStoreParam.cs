/*
 * Holds the settings that decide when storing starts: a main trigger type, per-group trigger
 * types, a lock duration, and several condition objects and lists. The constructor fills in
 * defaults, and GetTeamTrigType and ChangeTeamTrigType map a group index onto either the main type
 * or the per-group list. Clone produces a copy that shares no lists or condition objects with the
 * original. Save writes everything as child elements of a given XML element, and Load clears the
 * lists and feeds each child back through SetValue by element name, so the names used in both must
 * stay identical.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Channel;

namespace Channel
{
    public class StartStoreParam
    {
        public const string STARTSOTREPARAM = "StartStoreParam";
        /// <summary>
        /// Save writes elements under these names and SetValue matches on them; renaming one on
        /// only one side stops that value from loading back.
        /// </summary>
        public const string GROUP_TRIGGERTYPE = "GroupTriggerType";
        public const string TRIGGERTYPE = "TriggerType";
        
        protected const string DELTATIME = "DeltaTime";
        //对应触发类型，触发阈值, 群组触发阈值
        protected int m_TriggerType;
        //锁定时长
        public float m_DeltaTime;        
        //多电平触发条件
        public List<LevelTrigCondition> m_lstSignalTrig;
        //IO开入触发设置
        public List<IOInputTrigCondition> m_IOInputSignalTrig;
        //IO开出触发设置 
        public List<IOOutputBindTrigChnCondition> m_IOOutputSignalTrig;
        //首末触发
        public ExtraCondition m_ExtraCondition;
        //特征信号触发
        public SignalConditon m_SignalCondition;

        //舵机IO触发设置
        public ValrolorTrigCondition m_ValrolorTrigCondition;

        //是否输出MAC触发
        public bool m_IsOutTrigByMac;

        //分组触发类型
        protected List<int> m_lstTeamTrigType;
        /// <summary>
        /// Stored as the text 1 or 0 rather than true or false; SetValue treats only 1 as true.
        /// </summary>
        protected const string XML_OUTTRIG_BYMAC = "OutTrigByMac";
        public TimeCondition m_TimeCondition;

        /// <summary>
        /// Starts with seven group entries of 1, a lock time of 100, and a time condition of type 0
        /// with value 2048; m_TriggerType keeps the int default of 0 and m_IsOutTrigByMac stays
        /// false.
        /// </summary>
        public StartStoreParam()
        {           
            int i = 0;

            // 初始化7个指标类型
            m_lstTeamTrigType = new List<int>();            
            for (i = 0; i < 7; ++i)
            {
                m_lstTeamTrigType.Add(1);
            }
            m_DeltaTime = 100;
            m_lstSignalTrig = new List<LevelTrigCondition>();
            m_IOInputSignalTrig = new List<IOInputTrigCondition>();
            m_IOOutputSignalTrig = new List<IOOutputBindTrigChnCondition>();
            m_ExtraCondition = new ExtraCondition();
            m_SignalCondition = new SignalConditon();
            m_ValrolorTrigCondition = new ValrolorTrigCondition();
            m_TimeCondition = new TimeCondition();
            m_TimeCondition.SetTimeType(0);
            m_TimeCondition.SetValue(2048);
        }
        
        /// <summary>
        /// Group 0 is served by m_TriggerType, not by list entry 0, and any teamID at or past the
        /// list length also falls back to m_TriggerType. With the default seven entries, teamID 3
        /// returns list entry 3 while teamID 9 returns m_TriggerType.
        /// </summary>
        public int GetTeamTrigType(int teamID)
        {
            if (0 == teamID)
                return m_TriggerType;
            else if (teamID < m_lstTeamTrigType.Count)
                return m_lstTeamTrigType[teamID];

            return m_TriggerType;
        }

        /// <summary>
        /// Uses the same mapping as GetTeamTrigType, so a write for group 0 or an out-of-range
        /// group changes m_TriggerType, and a later read with the same teamID sees it.
        /// </summary>
        public void ChangeTeamTrigType(int teamID,int trigType)
        {
            if (0 == teamID)
            {
                m_TriggerType = trigType;
            }
            else if (teamID < m_lstTeamTrigType.Count)
            {
                m_lstTeamTrigType[teamID] = trigType;
            }
            else
            {
                m_TriggerType = trigType;
            }
        }

        /// <summary>
        /// MemberwiseClone copies the value fields (trigger type, lock time, MAC flag); each
        /// reference field is then replaced below, so edits to the copy's lists or condition
        /// objects do not reach the original.
        /// </summary>
        public StartStoreParam Clone()
        {
            //触发类型
            StartStoreParam startParam = (StartStoreParam)this.MemberwiseClone();

            //时间
            startParam.m_TimeCondition = this.m_TimeCondition.Clone();    
            //首末触发
            startParam.m_ExtraCondition = this.m_ExtraCondition.Clone();    

            startParam.m_SignalCondition = this.m_SignalCondition.Clone();      

            startParam.m_ValrolorTrigCondition = this.m_ValrolorTrigCondition.Clone();

            //group
            startParam.m_lstTeamTrigType = new List<int>();
            // Without a new list, the clone would still point at this instance's team list after
            // MemberwiseClone.
            for (int i = 0; i < m_lstTeamTrigType.Count; ++i)
            {
                startParam.m_lstTeamTrigType.Add(m_lstTeamTrigType[i]);
            }            

            // Each element is cloned individually; copying only the list would leave both
            // instances editing the same condition objects.
            startParam.m_lstSignalTrig = new List<LevelTrigCondition>();
            foreach (LevelTrigCondition sgnCondition in this.m_lstSignalTrig)
            {
                startParam.m_lstSignalTrig.Add(sgnCondition.Clone());
            }

            startParam.m_IOOutputSignalTrig = new List<IOOutputBindTrigChnCondition>();
            for(int j = 0; j < m_IOOutputSignalTrig.Count;++j)
            {
                startParam.m_IOOutputSignalTrig.Add(m_IOOutputSignalTrig[j].Clone());
            }

            startParam.m_IOInputSignalTrig = new List<IOInputTrigCondition>();
            for (int i = 0; i < this.m_IOInputSignalTrig.Count; ++i)
            {
                startParam.m_IOInputSignalTrig.Add(this.m_IOInputSignalTrig[i].Clone());
            }          

            return startParam;
        }

        /// <summary>
        /// Elements are appended in a fixed order: scalar values and single condition objects
        /// first, then one element per list item, then one GroupTriggerType per team entry. Load
        /// dispatches by name, so most of this order does not matter when reading back. The
        /// exception is GroupTriggerType, whose entries are read in document order, so each team's
        /// index follows its position.
        /// </summary>
        public void Save(XmlElement node)
        {
            XmlElement trigType_node;

            trigType_node = node.OwnerDocument.CreateElement(TRIGGERTYPE);
            trigType_node.InnerText = this.m_TriggerType.ToString();
            node.AppendChild(trigType_node);

            trigType_node = node.OwnerDocument.CreateElement(DELTATIME);
            trigType_node.InnerText = this.m_DeltaTime.ToString();
            node.AppendChild(trigType_node);

            trigType_node = node.OwnerDocument.CreateElement("TimeCondition");
            this.m_TimeCondition.Save(trigType_node);
            node.AppendChild(trigType_node);

            trigType_node = node.OwnerDocument.CreateElement("ExtraCondition");
            this.m_ExtraCondition.Save(trigType_node);
            node.AppendChild(trigType_node);

            // Written as 1 or 0 to match the comparison in SetValue.
            int isOutTrigByMacValue = m_IsOutTrigByMac ? 1 : 0;
            trigType_node = node.OwnerDocument.CreateElement(XML_OUTTRIG_BYMAC);
            trigType_node.InnerText = isOutTrigByMacValue.ToString();
            node.AppendChild(trigType_node);

            trigType_node = node.OwnerDocument.CreateElement("ValrolorTrigCondition");
            this.m_ValrolorTrigCondition.Save(trigType_node);
            node.AppendChild(trigType_node);

            XmlElement level_node;
            for (int i = 0; i < this.m_lstSignalTrig.Count; i++)
            {
                level_node = node.OwnerDocument.CreateElement("LevelTrigCondition");
                this.m_lstSignalTrig[i].Save(level_node);
                node.AppendChild(level_node);
            }

            for (int i = 0; i < this.m_IOOutputSignalTrig.Count; i++)
            {
                level_node = node.OwnerDocument.CreateElement("IOOutputTrigCondition");
                this.m_IOOutputSignalTrig[i].Save(level_node);

                node.AppendChild(level_node);
            }

            for (int i = 0; i < this.m_IOInputSignalTrig.Count; i++)
            {
                level_node = node.OwnerDocument.CreateElement("IOInputTrigCondition");
                this.m_IOInputSignalTrig[i].Save(level_node);

                node.AppendChild(level_node);
            }

            // Entry 0 is saved too, so after loading, the list positions line up with the team IDs
            // used by GetTeamTrigType.
            for (int i = 0; i < m_lstTeamTrigType.Count; i++)
            {
                trigType_node = node.OwnerDocument.CreateElement(GROUP_TRIGGERTYPE);
                trigType_node.InnerText = m_lstTeamTrigType[i].ToString();
                node.AppendChild(trigType_node);
            }
        }

        /// <summary>
        /// Only the lists are cleared first. Scalar fields and the single condition objects keep
        /// their current values when their element is absent and are overwritten only when it is
        /// present.
        /// </summary>
        public void Load(XmlNode node)
        {
            int jointChannelCount = node.ChildNodes.Count;

            m_lstSignalTrig.Clear();
            m_IOOutputSignalTrig.Clear();
            m_IOInputSignalTrig.Clear();
            m_lstTeamTrigType.Clear();

            for (int i = 0; i < jointChannelCount; ++i)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }            

            // Pads the team list back to seven entries when the stored data has fewer. For
            // example, a file with three GroupTriggerType elements gets four entries of 1
            // appended, giving seven. More than seven stored entries are all kept.
            if (m_lstTeamTrigType.Count < 7)
            {
                int count = 7 - m_lstTeamTrigType.Count;
                for (int i = 0; i < count; ++i)
                {
                    m_lstTeamTrigType.Add(1);
                }
            }
        }

        /// <summary>
        /// A null name is ignored, as is any unrecognised element name, which falls to the default
        /// branch.
        /// </summary>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            if (null == strName)
            {
                return;
            }

            int rst;

            switch (strName)
            {
                case TRIGGERTYPE:
                    // int.TryParse sets its out value to 0 when the text does not parse, so
                    // malformed text resets the trigger type to 0 rather than keeping the earlier
                    // value.
                    int.TryParse(strValue, out this.m_TriggerType);
                    return;
                case GROUP_TRIGGERTYPE:
                    // An unparsable entry is still added, as 0, so later entries keep their
                    // positions.
                    int.TryParse(strValue, out rst);
                    m_lstTeamTrigType.Add(rst);
                    return;
                case "TimeCondition":
                    // Loads into the existing object rather than a new one.
                    this.m_TimeCondition.Load(node);
                    return;
                case "LevelTrigCondition":
                    {
                        LevelTrigCondition crLevelTrigCondition;

                        // A new object is created per element, so repeated LevelTrigCondition
                        // elements each become a separate list entry in document order.
                        crLevelTrigCondition = new LevelTrigCondition();
                        crLevelTrigCondition.Load(node);
                        m_lstSignalTrig.Add(crLevelTrigCondition);
                        return;
                    }
                case "IOOutputTrigCondition":
                    {
                        IOOutputBindTrigChnCondition iOOutputBindtrigchnCondition;

                        iOOutputBindtrigchnCondition = new IOOutputBindTrigChnCondition();
                        iOOutputBindtrigchnCondition.Load(node);

                        this.m_IOOutputSignalTrig.Add(iOOutputBindtrigchnCondition);
                        return;

                    }
                case "IOInputTrigCondition":
                    {
                        IOInputTrigCondition iOTrigCondition;

                        iOTrigCondition = new IOInputTrigCondition();
                        iOTrigCondition.Load(node);

                        this.m_IOInputSignalTrig.Add(iOTrigCondition);
                        return;
                    }
                case "ValrolorTrigCondition":
                    this.m_ValrolorTrigCondition.Load(node);
                    return;
                case XML_OUTTRIG_BYMAC:
                    {
                        int isOutTrigByMacValue;
                        int.TryParse(strValue, out isOutTrigByMacValue);
                        // Any value other than 1, including unparsable text, gives false.
                        m_IsOutTrigByMac = (isOutTrigByMacValue == 1);
                        return;
                    }
                case DELTATIME:
                    // As with the trigger type, text that fails to parse sets the lock time to 0.
                    float.TryParse(strValue, out this.m_DeltaTime);
                    return;                        
                case "ExtraCondition":
                    this.m_ExtraCondition.Load(node);
                    return;
                default:
                    return;
            }
        }
       
    }
}
