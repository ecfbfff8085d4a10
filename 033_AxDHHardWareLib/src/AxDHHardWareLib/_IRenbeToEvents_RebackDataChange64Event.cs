/*
 * Holds the arguments of one RebackDataChange64 event in public, writable fields that the
 * constructor sets. It has the same twelve members as the 32 variant, except that sampleTime and
 * rebackDataPoint are 64-bit longs. Every other number stays an int.
 */
namespace AxDHHardWareLib
{
    public class _IRenbeToEvents_RebackDataChange64Event
    {
        public long sampleTime;

        public int messageType;

        public int nChannelGroupID;

        public string strMachineIP;

        public int channelStyle;

        public int nMachineID;

        public int nChannelID;

        public int totalCount;

        public int receiveCount;

        public int blockIndex;

        public int nBufferCount;

        public long rebackDataPoint;

        /// <summary>
        /// Assigns each parameter to its matching field without validation. A null strMachineIP
        /// stays null, and the two long values are stored at full width with no narrowing to int.
        /// </summary>
        public _IRenbeToEvents_RebackDataChange64Event(long sampleTime, int messageType, int nChannelGroupID, string strMachineIP, int channelStyle, int nMachineID, int nChannelID, int totalCount, int receiveCount, int blockIndex, int nBufferCount, long rebackDataPoint)
        {
            this.sampleTime = sampleTime;
            this.messageType = messageType;
            this.nChannelGroupID = nChannelGroupID;
            this.strMachineIP = strMachineIP;
            this.channelStyle = channelStyle;
            this.nMachineID = nMachineID;
            this.nChannelID = nChannelID;
            this.totalCount = totalCount;
            this.receiveCount = receiveCount;
            this.blockIndex = blockIndex;
            this.nBufferCount = nBufferCount;
            this.rebackDataPoint = rebackDataPoint;
        }
    }
}
