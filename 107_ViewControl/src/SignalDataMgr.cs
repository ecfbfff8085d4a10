/*
 * Holds two lists for a set of signals, a display reader and a value history for each signal, and
 * pairs them by position. Init rebuilds both lists from scratch under a preview setting,
 * CheckNewData samples every reader, and GetValue records each reader's latest value under a given
 * level in the matching value history, taking readings from another manager. Lookups by Signal
 * create missing entries as they go. SaveLayOut and LoadLayOut store and restore the value
 * histories, which are matched back to signals by serial number.
 */
using System.Collections.Generic;
using Algorithm;
using System.Xml;

namespace ViewControl
{
    public class SignalDataMgr
    {
        public const string Xml_SignaDataMgr = "SignaDataMgr";

        public SignalDataMgr()
        {
            m_lstDisplayData = new List<DisplayData>();
            m_lstSiganlValue = new List<SiganlValue>();
        }

        #region 字段
        /// <summary>
        /// Parallel to m_lstSiganlValue: RemoveSignal and GetValue treat the reader at index i and
        /// the value history at index i as belonging to the same signal.
        /// </summary>
        private List<DisplayData> m_lstDisplayData;
        private List<SiganlValue> m_lstSiganlValue;

        #endregion

        private PreviewInfo m_PreviewInfo;
        /// <summary>
        /// The old entries are disposed before the new preview is stored, so every new reader is
        /// created with previewInfo.
        /// </summary>
        public void Init(List<Signal> lstSignal, PreviewInfo previewInfo)
        {
            DisposeAllData();
            ChangePreviewInfo(previewInfo);
            for(int i = 0; i < lstSignal.Count; i++)
            {
                Signal signal = lstSignal[i];
                AddDisplayData(signal);
                AddSiganlValue(signal);
            }
        }

        /// <summary>
        /// The value history is found by the reader's index rather than by its own signal, which
        /// relies on the two lists staying in step.
        /// </summary>
        public void RemoveSignal(Signal signal)
        {
            DisplayData dataDisplay = FindDispalyData(signal);
            if(dataDisplay != null)
            {
                RemoveSiganlValue(m_lstSiganlValue[m_lstDisplayData.IndexOf(dataDisplay)]);
                RemoveDispalyData(dataDisplay);
            }
        }

        /// <summary>
        /// Never returns null. A signal that is not found gets a new display data and value entry appended.
        /// </summary>
        public DisplayData FindDispalyData(Signal signal)
        {
            DisplayData dataDisplay = null;
            foreach(DisplayData dataTemp in m_lstDisplayData)
            {
                if(dataTemp.Signal == signal)
                {
                    dataDisplay = dataTemp;
                    break;
                }
            }

            // A new entry is added to both lists, so the caller always gets a reader and the lists
            // grow together.
            if(dataDisplay == null)
            {
                dataDisplay = AddDisplayData(signal);
                AddSiganlValue(signal);
            }

            return dataDisplay;
        }

        private DisplayData AddDisplayData(Signal signal)
        {
            DisplayData dataDisplay = DisplayDataFactory.CreateDisplayData(signal, m_PreviewInfo);
            m_lstDisplayData.Add(dataDisplay);
            return dataDisplay;
        }

        private SiganlValue FindSignalValue(Signal signal)
        {
            SiganlValue valueFind = null;
            foreach(SiganlValue dataTemp in m_lstSiganlValue)
            {
                if(dataTemp.Signal == signal)
                {
                    valueFind = dataTemp;
                    break;
                }
            }

            return valueFind;
        }

        private SiganlValue FindSignalValue(string signalName)
        {
            SiganlValue valueFind = null;
            foreach (SiganlValue dataTemp in m_lstSiganlValue)
            {
                if (dataTemp.Signal.GetName() == signalName)
                {
                    valueFind = dataTemp;
                    break;
                }
            }

            return valueFind;
        }

        /// <summary>
        /// When no entry holds this exact Signal object, an entry with the same name is treated as
        /// the same signal. Its items move to a new entry placed at the old entry's position, and the
        /// old entry is removed.
        /// </summary>
        public SiganlValue GetSiganlValue(Signal signal)
        {
            // If an entry holds an older Signal object named A and a new object with that name is
            // asked for, a new entry takes over A's items through AddValueItem, moves to A's
            // position, and A's entry is disposed. If no name matches, the new entry also gets a
            // fresh reader.
            SiganlValue valueFind = FindSignalValue(signal);
            if(valueFind == null)
            {
                SiganlValue value = FindSignalValue(signal.GetName());
                SiganlValue valueAdd = AddSiganlValue(signal);
                if (value != null)
                {
                    foreach (ValueItem valueItem in value.ValueItems)
                    {
                        valueAdd.AddValueItem(valueItem.Level, valueItem.Value);

                    }
                    // Removing and then inserting at the old entry's index keeps the position that
                    // GetValue pairs with a reader.
                    m_lstSiganlValue.Remove(valueAdd);
                    m_lstSiganlValue.Insert(m_lstSiganlValue.IndexOf(value), valueAdd);
                    RemoveSiganlValue(value);
                }
                else
                {
                    AddDisplayData(signal);
                }
                valueFind = valueAdd;
            }

            return valueFind;
        }

        private SiganlValue AddSiganlValue(Signal signal)
        {
            SiganlValue value = new SiganlValue(signal);
            m_lstSiganlValue.Add(value);

            return value;
        }

        /// <summary>
        /// Samples every reader now, so later NewData reads see current values.
        /// </summary>
        public void CheckNewData()
        {
            for(int i =0; i < m_lstDisplayData.Count; i++)
            {
                DisplayData dataDisplay  = m_lstDisplayData[i];
                dataDisplay.CheckNewData();
            }
        }

        public void ChangePreviewInfo(PreviewInfo info)
        {
            m_PreviewInfo = info;
            for(int i = 0; i < m_lstDisplayData.Count; i++)
            {
                DisplayData dataDisplay = m_lstDisplayData[i];
                dataDisplay.ChangePreviewInfo(info);
            }
        }

        /// <summary>
        /// For each reader, takes the value cached by the same signal's reader in fireGetValueMgr,
        /// which creates one there if it has none, and records it under level in the value history
        /// at the same index. By AddValueItem's rule a level already present has its value
        /// overwritten.
        /// </summary>
        public void GetValue(float level, SignalDataMgr fireGetValueMgr)
        {
            for (int i = 0; i < m_lstDisplayData.Count; i++)
            {
                DisplayData dataDisplay = m_lstDisplayData[i];

                float newdata;
                DisplayData dataTemp = fireGetValueMgr.FindDispalyData(dataDisplay.Signal);
                if(dataTemp == null)
                {
                    dataDisplay.CheckNewData();
                    newdata = dataDisplay.NewData;
                }
                else
                {
                    newdata = dataTemp.NewData;
                }

                SiganlValue valueSignal = m_lstSiganlValue[i];
                valueSignal.AddValueItem(level, newdata);
            }
        }

        /// <summary>
        /// Empties every value history but keeps the readers and the entries themselves.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_lstSiganlValue.Count; i++)
            {
                SiganlValue valueSignal = m_lstSiganlValue[i];
                valueSignal.ClearData();
            }
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            foreach (SiganlValue value in m_lstSiganlValue)
            {
                XmlElement nodeValue = element.OwnerDocument.CreateElement(SiganlValue.Xml_SignalValues);
                value.SaveLayOut(nodeValue);
                element.AppendChild(nodeValue);
            }
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        /// <param name="root"></param>
        public void LoadLayOut(XmlNode root)
        {
            // Each node's serial is compared with every entry's signal serial; the first match is
            // refilled from the node, and nodes with no serial or no match are skipped.
            XmlNodeList valueNodes = root.SelectNodes(SiganlValue.Xml_SignalValues);
            if (valueNodes == null || valueNodes.Count == 0)
            {
                return;
            }

            for (int i = 0; i < valueNodes.Count; i++)
            {
                XmlNode valueNode = valueNodes[i];
                string serial = SiganlValue.LoadSiganlSerial(valueNode);
                if (!string.IsNullOrEmpty(serial))
                {
                    foreach (SiganlValue value in m_lstSiganlValue)
                    {
                        if (value.Signal.GetSerialNumber() == serial)
                        {
                            value.LoadLayOut(valueNode);
                            break;
                        }
                    }
                    
                }
            }
        }
        private void RemoveDispalyData(DisplayData displayData)
        {
            displayData.Dispose();
            m_lstDisplayData.Remove(displayData);
        }

        private void RemoveSiganlValue(SiganlValue signalValue)
        {
            signalValue.Dispose();
            m_lstSiganlValue.Remove(signalValue);
        }

        /// <summary>
        /// Readers are disposed and removed first, then value histories; removing index 0 until the
        /// list is empty clears each list.
        /// </summary>
        private void DisposeAllData()
        {
            while(m_lstDisplayData.Count > 0)
            {
                RemoveDispalyData(m_lstDisplayData[0]);
            }
            while (m_lstSiganlValue.Count > 0)
            {
                RemoveSiganlValue(m_lstSiganlValue[0]);
            }
        }

        public void Dispose()
        {
            DisposeAllData();
        }
    }
}
