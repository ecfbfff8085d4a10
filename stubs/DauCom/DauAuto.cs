// Stand-in for DauCom.DauAuto, the COM client of the data-upload (DAU) service, which no registry serves.
// It keeps the connection: dauConnect with an instance name connects (0), and while connected each send is
// accepted (0); before connecting or after dauDisconnect every call is refused (-1). The data it accepts
// are kept as the service received them.
using System.Collections.Generic;

namespace DauCom
{
    public class DauAuto
    {
        private string m_Instance;

        /// <summary>
        /// 服务收到的数据：通道、单位、起始时间、间隔、点数、数据
        /// </summary>
        public static readonly List<string[]> m_lstReceived = new List<string[]>();

        public int dauConnect(string instanceName)
        {
            if (string.IsNullOrEmpty(instanceName))
                return -1;
            m_Instance = instanceName;
            return 0;
        }

        public int dauDisconnect()
        {
            if (m_Instance == null)
                return -1;
            m_Instance = null;
            return 0;
        }

        public int sendData(string channel, string dataUnit, string t0, string dt, int dataCount, string dataStr)
        {
            if (m_Instance == null || dataCount < 0)
                return -1;
            m_lstReceived.Add(new[] { channel, dataUnit, t0, dt, dataCount.ToString(), dataStr });
            return 0;
        }

        public int sendDeviceState(string deviceCode, string dt, string deviceState)
        {
            return m_Instance == null ? -1 : 0;
        }
    }
}
