using Algorithm;
using Channel;

namespace Project
{
    /// <summary>
    /// 一个触发通道的检测信息（Trig.PrepareTrigInfo 等生成，ProcessCheckData 逐个检测）；
    /// channelgroup 为 null 的项不参与检测
    /// </summary>
    public struct TRIG_INFO
    {
        public ChannelGroup channelgroup;
        public TimeGroup timegroup;
        public TimeAlgorithm timealg;
        public TimeSignal timesignal;
        public HardChannel channel;
        public int nChnOffset;          //时间信号在文件中的通道序号
        public int nBufferIndex;        //缓存位置
        public int nOneMacBytes;        //组的OneData的字节数
        public int nOneMaxDataBytes;    //最大的OneData的字节数
        public int triggerValue;        //触发值（AD单位）
        public float triggerLevel;      //相对触发电平
    }
}
