using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Algorithm;
using Channel;
using Common;
using ObdeVio;

namespace LorveRa
{
    /// <summary>
    /// 在线数据库报警（由主控设置，为空时不处理）
    /// </summary>
    public interface IOnlineDateBaseAlarm
    {
        void ClearAlarm();
        void Reset();
    }

    /// <summary>
    /// 第三方（Valrolor）同步触发：开始采样时其任务号与触发次数发给硬件
    /// </summary>
    public interface TrigValrolor : ITrig
    {
        void GetTrigInfo(out int taskIndex, out int trigCount);
    }

    public partial class HardWareUser
    {
        /// <summary>
        /// 第三方同步触发的信息发给硬件：触发次数即触发块数
        /// </summary>
        private void SendTrigInfo(TrigValrolor trig)
        {
            int nTaskIndex, nTrigCount, nRet;
            trig.GetTrigInfo(out nTaskIndex, out nTrigCount);
            m_HardWareControl.SetTrigBlockCount(nTrigCount, out nRet);
        }

        /// <summary>
        /// 回放中一个通道的数据回放结束
        /// </summary>
        public event EventHandler<EventArgs> RebackOneChnEnded;

        /// <summary>
        /// 在线数据库报警，开始采样时清除
        /// </summary>
        public IOnlineDateBaseAlarm m_OnlineDateBaseAlarm;

        /// <summary>
        /// 外部接口使用本硬件
        /// </summary>
        private void InitInterface()
        {
            ExtraInterface.ExtraInterface.HardWareCtl = this;
            ExtraInterface.ExtraInterface.Connect();
        }

        /// <summary>
        /// 二进制方式下的通道参数：缓冲区中 nLength 字节为通道的 UTF-8 xml（与 GetChannel 取得的 xml 相同）
        /// </summary>
        private void DownChannelBinaryInfo(HardChannel channel, IntPtr point, int nLength)
        {
            byte[] data = new byte[nLength];
            Marshal.Copy(point, data, 0, nLength);
            channel.ParseXML(Encoding.UTF8.GetString(data));
        }

        /// <summary>
        /// 退出时释放二进制缓冲并断开外部接口
        /// </summary>
        private void DestoryChannelManage()
        {
            if (m_BinaryPoint != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_BinaryPoint);
                m_BinaryPoint = IntPtr.Zero;
            }
            DisconnectExtra();
        }

        /// <summary>
        /// 开发模式（HardWareCfg.ini [SystemParameter] DevelopMode=1）：不使用设备的应答
        /// </summary>
        private static bool IsExecuteDevelopMode()
        {
            return new CommonIniFile(ValteRio.HardWareCfgPath).ReadInt("SystemParameter", "DevelopMode", 0) == 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetGroupInterfaceType(object group) => ((ChannelGroup)group).GetInstrumentType();

        /// <summary>
        /// 没有组支持数据回收时只在本地存储
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLocalStoreOnly(object manage) => !((GroupChannelManage)manage).IsExistDataRebackFunc();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLocalAnalysis(object controller) => ((IMainController)controller).IsLocalAnalysis();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSupportOutData(object controller) => ((IMainController)controller).IsSupportOutData();

        /// <summary>
        /// 高速采样状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHLSample(object hardWare, int value) => ((AxDHHardWareLib.AxRenbeTo)hardWare).SetHighSpeedSampleStatus(value);
    }

    /// <summary>
    /// 界面提示文字
    /// </summary>
    internal static class LanguageResource
    {
        public static string Message_Info_UpdateChlReportChlErr
        {
            get { return MultiLanguage.GetText("Message_Info_UpdateChlReportChlErr"); }
        }
    }

    /// <summary>
    /// 运行日志
    /// </summary>
    internal static class DHRealLogManage
    {
        public static void WriteLog(string strTime, string strFileName, string strMessage, string strSource, string strStackTrace, Utility.LogLevel level)
        {
            Utility.WriteLog(strTime + " " + strFileName + " " + strMessage + " " + strSource + " " + strStackTrace, level);
        }
    }
}

namespace System.Xml.Serialization
{
    public static class SerializeHelper
    {
        /// <summary>
        /// XmlSerializer 格式的字符串还原为对象
        /// </summary>
        public static object XmlDeserializeFromString(string strXml, Type type)
        {
            using (System.IO.StringReader reader = new System.IO.StringReader(strXml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
