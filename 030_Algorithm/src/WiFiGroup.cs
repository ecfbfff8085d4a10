/*
 * Specialises the hardware group for WiFi acquisition. It creates WiFiAlgorithm members bound to
 * the group's channel group and IP. Received data, processing and change events are routed to the
 * first WiFiAlgorithm in its algorithm list, and nothing happens when there is none.
 */
using System;

namespace Algorithm
{
    public class WiFiGroup : HardWareGroup
    {
        public WiFiGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.WiFi;
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only DHDA_ALG_WIFIFILTER creates an algorithm, always with machine ID 0; any other
            // type returns null.
            DHAlgorithm alg = null;
            switch (t)
            {
                case (int)DHTYPE.DHDA_ALG_WIFIFILTER:
                    {
                        alg = CreateWiFiAlgorithm(0);
                    }
                    break;
                default:
                    break;
            }
            return alg;
        }

        public WiFiAlgorithm CreateWiFiAlgorithm(int nMachineID)
        {
            // The new algorithm gets channel ID 0 and the group's current identity. It is then
            // initialised and added to the group, in that order.
            WiFiAlgorithm alg = new WiFiAlgorithm();

            alg.SetChannelGroupID(
                m_nChannelGroupID,
                nMachineID,
                m_strMachineIP,
                0,
                m_bAssicateInstr);

            InitialAlgorithm(alg);
            AddAlgorithm(alg);

            return alg;
        }

        public WiFiAlgorithm FindWiFiAlgorithm()
        {
            WiFiAlgorithm xFilter;
            foreach (var objAlg in m_Algorithms)
            {
                xFilter = objAlg as WiFiAlgorithm;
                if (xFilter != null)
                {
                    return xFilter;
                }
            }
            return null;
        }

        public void PickupWiFiData(int nBlockIndex, Int64 nDataPos, Byte[] buffer, int nBytesCount)
        {
            // Data is dropped without notice when the group has no WiFiAlgorithm.
            WiFiAlgorithm xFilter = FindWiFiAlgorithm();

            if (xFilter == null)
            {
                return;
            }
            xFilter.ReceiveProcessData(nBlockIndex, nDataPos, buffer, nBytesCount);
        }

        public override void CalProcessData()
        {
            WiFiAlgorithm xFilter = FindWiFiAlgorithm();
            if (xFilter == null)
            {
                return ;
            }
            xFilter.CalWiFiData();
            return;
        }

        public override void FireAllAlgDataChangeEvent()
        {
            WiFiAlgorithm xFilter = FindWiFiAlgorithm();
            if (xFilter == null)
            {
                return;
            }
            xFilter.FireAllDataChangeEvent();
        }
    }
}
