// Stand-in for Automation.BDaq.InstantDoCtrl (Advantech DAQNavi static digital output), which no registry serves.
// No DAQNavi driver is installed here, so SupportedDevices is empty. A device is selected only when it is one of
// SupportedDevices; Write/Read then set/return the port bytes it holds, and without a selected device they answer
// ErrorHandleNotValid, as the driver does for an unopened device.
using System.Collections.Generic;

namespace Automation.BDaq
{
    public enum ErrorCode
    {
        Success = 0,
        ErrorHandleNotValid = unchecked((int)0xE0000000),
        ErrorParamOutOfRange = unchecked((int)0xE0000001),
    }

    public class DeviceTreeNode
    {
        public int DeviceNumber;
        public string Description;
    }

    public class DeviceInformation
    {
        public int DeviceNumber = -1;
        public string Description;

        public DeviceInformation(int deviceNumber)
        {
            DeviceNumber = deviceNumber;
        }

        public DeviceInformation(string description)
        {
            Description = description;
        }
    }

    public class InstantDoCtrl
    {
        private readonly List<DeviceTreeNode> m_Devices = new List<DeviceTreeNode>();
        private DeviceTreeNode m_Selected;
        private readonly byte[] m_Ports = new byte[8];

        public List<DeviceTreeNode> SupportedDevices
        {
            get { return m_Devices; }
        }

        public DeviceInformation SelectedDevice
        {
            set
            {
                m_Selected = m_Devices.Find(d => value != null && (d.DeviceNumber == value.DeviceNumber || d.Description == value.Description));
            }
        }

        public ErrorCode Write(int port, byte data)
        {
            if (m_Selected == null)
                return ErrorCode.ErrorHandleNotValid;
            if (port < 0 || port >= m_Ports.Length)
                return ErrorCode.ErrorParamOutOfRange;
            m_Ports[port] = data;
            return ErrorCode.Success;
        }

        public ErrorCode Read(int port, out byte data)
        {
            data = 0;
            if (m_Selected == null)
                return ErrorCode.ErrorHandleNotValid;
            if (port < 0 || port >= m_Ports.Length)
                return ErrorCode.ErrorParamOutOfRange;
            data = m_Ports[port];
            return ErrorCode.Success;
        }
    }
}
