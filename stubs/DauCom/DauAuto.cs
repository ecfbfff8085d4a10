// Stand-in for DauCom.DauAuto, the COM client of the data-upload (DAU) service, which no registry serves.
// It keeps the connection: dauConnect with an instance name connects (0), and while connected each send is
// accepted (0); before connecting or after dauDisconnect every call is refused (-1).
namespace DauCom
{
    public class DauAuto
    {
        private string m_Instance;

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
            return (m_Instance == null || dataCount < 0) ? -1 : 0;
        }

        public int sendDeviceState(string deviceCode, string dt, string deviceState)
        {
            return m_Instance == null ? -1 : 0;
        }
    }
}
