/*
 * Keeps, for one signal, a list of level/value pairs sorted by level and saves it to XML.
 * AddValueItem either overwrites the value of an existing level, appends a new highest level or
 * inserts one in the middle, and tells listeners through AddNewValue for a plain append or
 * ResetValue for any other change. SaveLayOut writes the signal's serial number and one child
 * element per item; LoadSiganlSerial reads that serial back so a caller can match nodes to signals
 * before LoadLayOut refills the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using System.Xml;

namespace ViewControl
{
    public class SiganlValue
    {
        public const string Xml_SignalValues = "SignalValues";
        private const string Xml_SignalSerial = "SignalSerial";

        #region 字段
        private Signal m_Signal;
        /// <summary>
        /// Ordered by ascending Level, with no two levels within 1e-5 of each other, as long as
        /// items arrive through AddValueItem.
        /// </summary>
        private List<ValueItem> m_ValueItems;

        #endregion

        #region 属性
        public Signal Signal
        {
            get
            {
                return m_Signal;
            }
        }

        public List<ValueItem> ValueItems
        {
            get
            {
                return m_ValueItems;
            }
        }

        #endregion

        #region 事件
        /// <summary>
        /// Raised only for an append; the int is the list count after the add, which is the new
        /// item's index plus one.
        /// </summary>
        public event Action<int, ValueItem> AddNewValue;

        public event Action<List<ValueItem>> ResetValue;

        #endregion

        public SiganlValue(Signal signal)
        {
            m_Signal = signal;
            m_ValueItems = new List<ValueItem>();
        }

        /// <summary>
        /// With levels 1 and 3 present, level 3.000001 matches 3 and replaces its value, level 2 is
        /// inserted at index 1, and level 4 is appended. Only the append raises AddNewValue; a
        /// replace or an insert raises ResetValue with the whole list.
        /// </summary>
        public void AddValueItem(float level, float value)
        {
            //先查重
            int iindex = -1;
            for (int i = 0; i < m_ValueItems.Count; i++)
            {
                ValueItem valueitem = m_ValueItems[i];
                if (Math.Abs(valueitem.Level - level) <= 1e-5)
                {
                    iindex = i;
                    break;
                }
            }

            if (iindex == -1) //新增
            {
                int insertIndex = -1; //-1表示添加到最后
                for (int i = 0; i < m_ValueItems.Count; i++)
                {
                    ValueItem valueitem = m_ValueItems[i];
                    if (valueitem.Level > level)
                    {
                        insertIndex = i;
                        break;
                    }
                }

                ValueItem item = new ValueItem(level, value);
                //添加到最后(只触发增加事件)
                if (insertIndex == -1)
                {
                    m_ValueItems.Add(item);
                    FireAddValueEvent(item);
                }
                else//插入(触发整个列表改变事)
                {
                    m_ValueItems.Insert(insertIndex, item);
                    FireResetValueEvent();
                }
            }
            else
            {
                // ValueItem is a struct, so the changed copy must be written back into the list or
                // the update is lost.
                ValueItem valueitem = m_ValueItems[iindex];
                valueitem.Value = value;
                m_ValueItems[iindex] = valueitem;
                FireResetValueEvent();
            }
        }

        /// <summary>
        /// Raises ResetValue even when the list was already empty.
        /// </summary>
        public void ClearData()
        {
            m_ValueItems.Clear();
            FireResetValueEvent();
        }

        #region 触发事件
        private void FireAddValueEvent(ValueItem valueItem)
        {
            if (AddNewValue != null)
            {
                AddNewValue(m_ValueItems.Count, valueItem);
            }
        }

        private void FireResetValueEvent()
        {
            if (ResetValue != null)
            {
                ResetValue(m_ValueItems);
            }
        }
        #endregion

        public void Dispose()
        {
            ClearData();
        }

        #region 布局

        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="signalValuesNode"></param>
        public void SaveLayOut(XmlElement signalValuesNode)
        {
            string singalSerial;
            // The associated signal's serial is saved when one is set, otherwise the signal's own
            // serial.
            if(m_Signal.AssicateSignal != null)
            {
                singalSerial = m_Signal.AssicateSignal.GetSerialNumber();
            }
            else
            {
                singalSerial = m_Signal.GetSerialNumber();
            }
            XmlAttribute attributeSignalSerial = signalValuesNode.OwnerDocument.CreateAttribute(Xml_SignalSerial);
            attributeSignalSerial.InnerText = singalSerial;
            signalValuesNode.Attributes.Append(attributeSignalSerial);

            foreach (ValueItem valueItem in m_ValueItems)
            {
                XmlElement nodeValue = signalValuesNode.OwnerDocument.CreateElement(ValueItem.Xml_ValueItem);
                valueItem.SaveLayOut(nodeValue);
                signalValuesNode.AppendChild(nodeValue);
            }
        }

        /// <summary>
        /// Returns an empty string when the node has no serial attribute.
        /// </summary>
        public static string LoadSiganlSerial(XmlNode signalValuesNode)
        {
            string singalSerial = "";
            XmlAttribute attributeSignalSerial = signalValuesNode.Attributes[Xml_SignalSerial];
            if (attributeSignalSerial != null)
            {
                singalSerial = attributeSignalSerial.InnerText;
            }

            return singalSerial;
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="signalValuesNode"></param>
        public void LoadLayOut(XmlNode signalValuesNode)
        {
            // Items are appended in document order, with no sorting, no duplicate check and no
            // event raised.
            m_ValueItems.Clear();

            XmlNodeList valueItemNodes = signalValuesNode.SelectNodes(ValueItem.Xml_ValueItem);
            if(valueItemNodes != null)
            {
                for (int i = 0; i < valueItemNodes.Count; i++)
                {
                    XmlNode nodeValue = valueItemNodes[i];
                    ValueItem valueitem = new ValueItem();
                    valueitem.LoadLayOut(nodeValue);
                    m_ValueItems.Add(valueitem);
                }
            }
        }
        #endregion
    }

    public struct ValueItem
    {
        public const string Xml_ValueItem = "ValueItem";
        private const string Xml_Level = "Level";
        private const string Xml_Value = "Value";
        public float Level;
        public float Value;

        public ValueItem(float level, float value)
        {
            this.Level = level;
            this.Value = value;
        }

        #region 布局

        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            // Both numbers are written with float ToString and read back through ExtFun.ToFloat.
            XmlAttribute AttributeLevel = element.OwnerDocument.CreateAttribute(Xml_Level);
            AttributeLevel.Value = Level.ToString();
            element.Attributes.Append(AttributeLevel);

            XmlAttribute AttributeChannelID = element.OwnerDocument.CreateAttribute(Xml_Value);
            AttributeChannelID.Value = Value.ToString();
            element.Attributes.Append(AttributeChannelID);
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            // A missing attribute leaves that field as it was, which is 0 for a newly constructed
            // item.
            XmlAttribute AttributeLevel = node.Attributes[Xml_Level];
            if (AttributeLevel != null)
            {
                Level = ObdeVio.ExtFun.ToFloat(AttributeLevel.Value);
            }

            XmlAttribute AttributeValue = node.Attributes[Xml_Value];
            if (AttributeValue != null)
            {
                Value = ObdeVio.ExtFun.ToFloat(AttributeValue.Value);
            }
        }

        #endregion
    }
}
