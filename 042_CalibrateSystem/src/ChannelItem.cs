/*
 * Stores one channel selection as a triple of machine, channel and cell IDs, each -1 until it is
 * set. It reports whether the triple is complete and whether a given Signal lies on exactly that
 * triple. The IDs are written to and read back from child elements of an XML node that the caller
 * supplies.
 */
using System;
using ObdeVio;
using Algorithm;
using System.Xml;

namespace CalibrateSystem
{
    /// <summary>
    /// 校准仪通道
    /// </summary>
    public class ChannelItem
    {
        #region Constant Define

        /// <summary>
        /// Marks an ID as unset; IsValid rejects the item while any of the three fields still holds
        /// this value.
        /// </summary>
        const int InValidId = -1;

        // 设备ID
        const string Xml_MachineId = "MachineId";
        // 通道ID
        const string Xml_ChannnelId = "ChannnelId";
        // Cell ID
        const string Xml_CellId = "CellId";

        #endregion
        #region Attribute
        //设备Id
        public int m_MachineId;
        //通道Id
        public int m_ChannnelId;
        //CellId
        public int m_CellId;

        #endregion

        #region Public Function

        // 构造函数
        public ChannelItem()
        {
            m_MachineId = InValidId;
            m_ChannnelId = InValidId;
            m_CellId = InValidId;
        }

        // 是否是有效的数值
        public bool IsValid()
        {
            // All three IDs must be set, so an item with only machine and channel filled in is
            // still invalid.
            if (m_MachineId != InValidId &&
                m_ChannnelId != InValidId &&
                m_CellId != InValidId)
            {
                return true;
            }
            return false;
        }

        // 判断是否是当前通道
        public bool IsFeach(Signal signal)
        {
            // Matching is exact on all three IDs read from the signal. For example, an item
            // holding 2, 5 and 0 matches only a signal that reports machine 2, channel 5 and cell
            // 0.
            int machineId = signal.GetMachineID();
            int chnanelId = signal.GetMacChnID();
            int cellId = signal.GetMacCellID();
            return IsFeach(machineId, chnanelId, cellId);
        }

        // 判断是否是需要的数值
        private bool IsFeach(int machineId, int chnanelId, int cellId)
        {
            if (m_MachineId == machineId &&
                m_ChannnelId == chnanelId &&
                m_CellId == cellId)
            {
                return true;
            }
            return false;
        }


        // 设置机器ID
        public void SetMachineId(int machineId)
        {
            m_MachineId = machineId;
        }

        // 得到机器ID
        public int GetMachineId()
        {
            return m_MachineId;
        }

        // 设置通道ID
        public void SetChannnelId(int channelId)
        {
            m_ChannnelId = channelId;
        }

        // 得到通道ID
        public int GetChannelId()
        {
            return m_ChannnelId;
        }

        // 设置Cell ID
        public void SetCellId(int cellId)
        {
            m_CellId = cellId;
        }

        // 得到Cell ID
        public int GetCellId()
        {
            return m_CellId;
        }


        #region 加载保存

        // 保存布局
        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_MachineId, m_MachineId);
            // The channel element name is spelled with three n's and is shared with LoadLayOut, so
            // changing the spelling would stop files already saved from loading this value.
            ExtFun.AddChild(element, Xml_ChannnelId, m_ChannnelId);
            ExtFun.AddChild(element, Xml_CellId, m_CellId);
        }

        // 加载布局
        public void LoadLayOut(XmlNode node)
        {
            // A null node leaves the current IDs untouched, so an item with no saved element keeps
            // its -1 defaults and stays invalid.
            if (node == null)
            {
                return;
            }
            ExtFun.GetValue(node, Xml_MachineId, ref m_MachineId);
            ExtFun.GetValue(node, Xml_ChannnelId, ref m_ChannnelId);
            ExtFun.GetValue(node, Xml_CellId, ref m_CellId);
        }
        #endregion

        #endregion
    }
}
