/*
 * Holds the arguments of one RebackDataChange event in public, writable fields that the
 * constructor sets. It mixes the two sized variants: sampleTime is a long, as in the 64 form, but
 * rebackDataPoint stays an int, as in the 32 form.
 */
namespace AxDHHardWareLib
{
    public class _IRenbeToEvents_RebackDataChangeEvent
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

        public int rebackDataPoint;

        /// <summary>
        /// Stores every argument unchanged in the field of the same name. Nothing is checked, so a
        /// null strMachineIP or negative counts pass straight through.
        /// </summary>
        public _IRenbeToEvents_RebackDataChangeEvent(long sampleTime, int messageType, int nChannelGroupID, string strMachineIP, int channelStyle, int nMachineID, int nChannelID, int totalCount, int receiveCount, int blockIndex, int nBufferCount, int rebackDataPoint)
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
