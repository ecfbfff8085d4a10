namespace AxDHHardWareLib
{
    /// <summary>
    /// SampleDataChange 事件的参数（源文件中缺少，按组件事件接口的参数写出）。不带后缀的形式：sampleTime 和 nTotalDataCount 是 long，varSampleData 是 int。
    /// </summary>
    public class _IRenbeToEvents_SampleDataChangeEvent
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

        public int varSampleData;

        public _IRenbeToEvents_SampleDataChangeEvent(long sampleTime, string strNoDataGroupID, int nMessageType, int nGroupID, int nChannelStyle, int nChannelID, int nMachineID, long nTotalDataCount, int nDataCountPerChannel, int nBufferCount, int nBlockIndex, int varSampleData)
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
