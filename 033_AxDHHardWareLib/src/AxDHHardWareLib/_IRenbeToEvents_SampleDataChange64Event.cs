namespace AxDHHardWareLib
{
    /// <summary>
    /// SampleDataChange64 事件的参数（源文件中缺少，按组件事件接口的参数写出）。64 位形式：sampleTime、nTotalDataCount 和 varSampleData 都是 long。
    /// </summary>
    public class _IRenbeToEvents_SampleDataChange64Event
    {
        public long sampleTime;

        public string strNoDataGroupID;

        public int nMessageType;

        public int nGroupID;

        public int nChannelStyle;

        public int nChannelID;

        public int nMachineID;

        public long nTotalDataCount;

        public int nDataCountPerChannel;

        public int nBufferCount;

        public int nBlockIndex;

        public long varSampleData;

        public _IRenbeToEvents_SampleDataChange64Event(long sampleTime, string strNoDataGroupID, int nMessageType, int nGroupID, int nChannelStyle, int nChannelID, int nMachineID, long nTotalDataCount, int nDataCountPerChannel, int nBufferCount, int nBlockIndex, long varSampleData)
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
