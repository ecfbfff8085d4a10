/*
 * Holds the twelve arguments of one RebackDataChange32 event in public fields that the constructor
 * fills. None of the fields is readonly, so any holder can change them later. Every numeric field
 * here is a 32-bit int, including sampleTime and rebackDataPoint, which are longs in the 64
 * variant.
 */
namespace AxDHHardWareLib
{
    public class _IRenbeToEvents_RebackDataChange32Event
    {
        public int sampleTime;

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

        public int rebackDataPoint;

        /// <summary>
        /// Copies each argument into the field of the same name with no checks. A null strMachineIP
        /// is stored as null, and negative or out-of-range counts are kept exactly as given.
        /// </summary>
        public _IRenbeToEvents_RebackDataChange32Event(int sampleTime, int messageType, int nChannelGroupID, string strMachineIP, int channelStyle, int nMachineID, int nChannelID, int totalCount, int receiveCount, int blockIndex, int nBufferCount, int rebackDataPoint)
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
