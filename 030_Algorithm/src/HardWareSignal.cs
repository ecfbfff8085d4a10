namespace Algorithm
{
    /// <summary>
    /// Base class for signals bound to one hardware channel. It is identified by IP or group,
    /// channel style, channel and cell.
    /// </summary>
    public class HardWareSignal : Signal
    {
        protected long m_StartPos;
        protected long m_DataCount;

        /// <summary>
        /// Never returns null. With no hardware attributes it returns a new default object that is
        /// not stored, so changes made to it are lost.
        /// </summary>
        public HardChnAttri GetHardChnAttri()
        {
            HardChnAttri attri = m_SignalAttri as HardChnAttri;
            if (attri == null)
            {
                attri = new HardChnAttri();
            }
            return attri;
        }

        public Channel.Channel_Key GetChannelKey()
        {
            Channel.Channel_Key key = new Channel.Channel_Key();
            HardChnAttri attri = GetHardChnAttri();
            key.m_nChannelStyle = attri.m_nChannelStyle;
            key.m_strIP = attri.m_MachineIP;
            key.m_nChannelGroupID = attri.m_nChannelGroupID;
            key.m_nChannelID = attri.m_nChnID;
            key.m_nCellID = attri.m_MacCellID;
            // m_nMachineID is filled from m_MacChnID, the same value as m_nMacChnID.
            key.m_nMachineID = attri.m_MacChnID;
            key.m_nMacChnID = attri.m_MacChnID;
            return key;
        }

        public int GetChannelStyle()
        {
            HardChnAttri attri = GetHardChnAttri();
            return attri.m_nChannelStyle;
        }

        public void ChangeChannelGroupID(int nNewGroupID, string strNewIP)
        {
            HardChnAttri attri = GetHardChnAttri();
            attri.m_nChannelGroupID = (ushort)nNewGroupID;
            attri.m_MachineIP = strNewIP;
        }

        public bool IsSameSignal(Channel.Channel_Key key)
        {
            HardChnAttri attri = GetHardChnAttri();
            // When the key has an IP, the IP is compared instead of the group ID. This lets a
            // group be renumbered without breaking matches.
            if (!string.IsNullOrEmpty(key.m_strIP))
            {
                if ((attri.m_MacCellID == key.m_nCellID) && (attri.m_MachineIP == key.m_strIP)
                    && (attri.m_nChannelStyle == key.m_nChannelStyle) && (attri.m_nChnID == key.m_nChannelID))
                {
                    return true;
                }
            }
            else
            {
                if ((attri.m_MacCellID == key.m_nCellID) && (attri.m_nChannelGroupID == key.m_nChannelGroupID)
                    && (attri.m_nChannelStyle == key.m_nChannelStyle) && (attri.m_nChnID == key.m_nChannelID))
                {
                    return true;
                }
            }
            return false;
        }

        protected string GetSignalName(int nSignalType, int nMachineID, int nMacChnID, int nCellID, bool bExtra,
            bool bSplitMulti)
        {
            string strType = "";
            if (null != m_DHQuery)
            {
                strType = m_DHQuery.GetSignalTypeName(nSignalType);
            }
            string strChannelName;
            string strCellName;
            // Names are 1-based, "machine-channel", for example machine 0, channel 3 gives "1-4".
            // An "Extra" prefix is added when bExtra is set, and the type name comes first when it
            // is known.
            strChannelName = (nMachineID + 1).ToString() + "-" + (nMacChnID + 1).ToString();
            strCellName = Channel.HardChannel.GetCellInfo(nCellID, bSplitMulti);
            if (bExtra)
            {
                strChannelName = "Extra" + strChannelName;
            }
            if (strType != "")
            {
                strType += strChannelName;
            }
            else
            {
                strType = strChannelName;
            }
            strType += strCellName;

            return strType;
        }

        public virtual void UpdateSignalAttri(Channel.HardChannel channel, Channel.ChannelGroup group, bool bUpdate = true)
        {
            // Offline signals drop buffered data because the attributes may now describe a
            // different channel.
            if ((m_DataBuffer != null) && !IsRealTime())
            {
                m_DataBuffer.Clear();
            }
        }

        public override bool GetParamValue(string paramName, object param, out object value)
        {
            value = null;
            bool bRes = false;
            switch (paramName)
            {
                case "AnalogKey":
                    Channel.Channel_Key key = GetChannelKey();
                    Analog_Key conkey = key.ConvertToAnalogKey();
                    value = conkey;
                    bRes = true;
                    break;
                default: break;
            }
            return bRes;
        }
    }
}
