/*
 * Holds the arguments of one SampleDataChangeVb event in public, writable fields that the
 * constructor sets. Its first eleven members match SampleDataChange32 name for name and type for
 * type. Only the last differs: the sample payload is held as the string strSampleData instead of
 * an int.
 */
namespace AxDHHardWareLib
{
    public class _IRenbeToEvents_SampleDataChangeVbEvent
    {
        public int sampleTime;

        public string strNoDataGroupID;

        public int nMessageType;

        public int nGroupID;

        public int nChannelStyle;

        public int nChannelID;

        public int nMachineID;

        public int nTotalDataCount;

        public int nDataCountPerChannel;

        public int nBufferCount;

        public int nBlockIndex;

        public string strSampleData;

        /// <summary>
        /// Stores each argument in the field of the same name without checks. Either string may be
        /// null and is kept as passed, and strSampleData is held by reference rather than parsed.
        /// </summary>
        public _IRenbeToEvents_SampleDataChangeVbEvent(int sampleTime, string strNoDataGroupID, int nMessageType, int nGroupID, int nChannelStyle, int nChannelID, int nMachineID, int nTotalDataCount, int nDataCountPerChannel, int nBufferCount, int nBlockIndex, string strSampleData)
        {
            this.sampleTime = sampleTime;
            this.strNoDataGroupID = strNoDataGroupID;
            this.nMessageType = nMessageType;
            this.nGroupID = nGroupID;
            this.nChannelStyle = nChannelStyle;
            this.nChannelID = nChannelID;
            this.nMachineID = nMachineID;
            this.nTotalDataCount = nTotalDataCount;
            this.nDataCountPerChannel = nDataCountPerChannel;
            this.nBufferCount = nBufferCount;
            this.nBlockIndex = nBlockIndex;
            this.strSampleData = strSampleData;
        }
    }
}
