/*
 * Holds the twelve arguments of one SampleDataChange32 event in public, writable fields that the
 * constructor fills. Its fields differ from the RebackDataChange types: it carries
 * strNoDataGroupID, a total count and a per-channel count. The sample payload is a single int,
 * varSampleData, where the Vb variant carries a string instead.
 */
namespace AxDHHardWareLib
{
    public class _IRenbeToEvents_SampleDataChange32Event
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

        public int varSampleData;

        /// <summary>
        /// Copies each argument to its field with no validation. A null strNoDataGroupID is kept as
        /// null, and the counts are stored without any check against one another.
        /// </summary>
        public _IRenbeToEvents_SampleDataChange32Event(int sampleTime, string strNoDataGroupID, int nMessageType, int nGroupID, int nChannelStyle, int nChannelID, int nMachineID, int nTotalDataCount, int nDataCountPerChannel, int nBufferCount, int nBlockIndex, int varSampleData)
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
            this.varSampleData = varSampleData;
        }
    }
}
