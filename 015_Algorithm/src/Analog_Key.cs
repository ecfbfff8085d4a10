/*
 * Holds one analog channel's identity, made of an address string and numeric group, style,
 * channel, cell, machine and type IDs, plus two float coefficients; IsSame matches two keys field
 * by field.
 */
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public class Analog_Key
    {
        public string m_strIP;
        public int m_nChannelGroupID;
        public int m_nChannelStyle;
        public int m_nChannelID;
        public int m_nCellID;
        public int m_nMachineID;
        public int m_nMacChnID;
        public int m_nChannelType;
        /// <summary>
        /// The two coefficients are left out of IsSame, so keys that differ only here still count
        /// as the same.
        /// </summary>
        public float m_fltCoief1;
        public float m_fltCoief2;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Analog_Key()
        {
            // Starts the address as empty rather than null.
            m_strIP = "";

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSame(Analog_Key key)
        {
            // C# string != compares contents, not references; each check returns false at the
            // first differing field.
            if (m_strIP != key.m_strIP) return false;
            if (m_nChannelGroupID != key.m_nChannelGroupID) return false;
            if (m_nChannelStyle != key.m_nChannelStyle) return false;
            if (m_nChannelID != key.m_nChannelID) return false;
            if (m_nCellID != key.m_nCellID) return false;
            if (m_nMachineID != key.m_nMachineID) return false;
            if (m_nMacChnID != key.m_nMacChnID) return false;
            if (m_nChannelType != key.m_nChannelType) return false;
            return true;
        }
    }
}
