// Stand-in for the acquisition device: the COM server DHHardWare.dll (coclass RenbeTo, CLSID
// be2ddc3d-230e-4a6a-9502-30d3af268705) that the ActiveX control AxDHHardWareLib.AxRenbeTo hosts.
// It overrides the control's forwarding calls the program makes (each one is virtual for this) and
// keeps the device's state: the sampling flag (StartSample/StopSample), the output data sources
// (SetOutDataSourceStatusEx), the Valrolor I/O protocol, grouping (SetUseTeam), the machines it
// manages, the output port that receives the announced output channels and the data blocks
// sent to them, and what HardWareUser's Init and start hand it: the client serial number, demo
// status, camera list, store type, the channel groups (kept as the program's own GroupChannelManage
// and handed back as its xml; RenbeToDevice.Channels.cs keeps their channels and their parameters) and the
// shafting settings (the ShaftingParam xml it is sent and hands back), and the channels'
// zero values (none set). It is connected to its machine, the one its instrument groups are on, once
// initialised, and hands those groups back linked then (unlinked before); no other client controls
// it. Its signal source keeps the manual-control flag
// (SetSignalSourceHandle), whether it is started, and the parameters each channel is sent
// (ModifyChannelsParam); each start plays the level (44), frequency (45) and phase (46) sent to
// the channels that were sent a frequency.
// A video channel (one the video page has sent a frame size,
// ModifyParam 92 "width*height", and rate, 93) records while sampling: its camera sees a test pattern, each
// frame a plain grey of the frame's number (mod 256). When sampling stops the device sends each video channel's
// recording, one uncompressed AVI file (file index 0, from sample position 0), as a type 1 block of the channel,
// before it reports the stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using AxDHHardWareLib;
using Channel;
using DHMedia;

namespace DHHardWare
{
    public partial class RenbeToDevice : AxRenbeTo
    {
        private bool m_bSampling;
        private string m_strDAStoLCS = "";
        private readonly Dictionary<int, KeyValuePair<int, string>> m_DicOutSource = new Dictionary<int, KeyValuePair<int, string>>();

        /// <summary>
        /// 输出端口收到的通道信息（输出类型 → 通道 xml）；SendDataOutputChnInfo 为 Valrolor 输出（类型 1）
        /// </summary>
        public readonly Dictionary<int, string> m_DicOutChnXML = new Dictionary<int, string>();

        /// <summary>
        /// 输出端口收到的数据块（输出类型、总位置、通道数、每通道点数、数据）
        /// </summary>
        public readonly List<OutBlock> m_lstOutBlock = new List<OutBlock>();

        /// <summary>
        /// 设备管理的采集机（序列号）；多于一台即多机管理
        /// </summary>
        public readonly List<string> m_lstManagedMachine = new List<string>();

        private int m_bUseTeam;

        public string m_strClientSN = "";
        public int m_nDemoStatus;
        public string m_strCameraXML = "";
        public int m_nStoreType;
        private bool m_bInit;
        private string m_strShaftingXML = "";

        public override void SetClientSN(string strSerialNumber)
        {
            m_strClientSN = strSerialNumber ?? "";
        }

        public override void SetDemoStatus(int bDemoStatus)
        {
            m_nDemoStatus = bDemoStatus;
        }

        public override void Init(string strParentDir, string strMultiLanguage, out int returnValue)
        {
            m_bInit = true;
            returnValue = 1;
        }

        public override void SetCameraInfo(string strXMLCamera)
        {
            m_strCameraXML = strXMLCamera ?? "";
        }

        /// <summary>
        /// 初始化后即与采集机相连
        /// </summary>
        public override void IsConnectMachine(out int returnValue)
        {
            returnValue = m_bInit ? 1 : 0;
        }

        /// <summary>
        /// 没有别的客户端控制本设备
        /// </summary>
        public override void IsExistClientControl(out int returnValue)
        {
            returnValue = 0;
        }

        public override void IsClientNeedDeal(out int bDeal)
        {
            bDeal = 0;
        }

        /// <summary>
        /// 没有平面触发条件（MTS）
        /// </summary>
        public override void GetPlaneTrigCondition(out string strXML, out int returnValue)
        {
            strXML = "";
            returnValue = 0;
        }

        public override void SetStoreType(int nStoreType, out int returnValue)
        {
            m_nStoreType = nStoreType;
            returnValue = 1;
        }

        /// <summary>
        /// 通道组设置（GroupChannelManage 的 xml）：载入设备保存的通道组，取回时为其 xml
        /// </summary>
        public override void SetAllGroupChannel(string strChannelXML, out int returnValue)
        {
            returnValue = m_GroupChannelManage.LoadAndCreateChannelGroup(strChannelXML, false, false) ? 1 : 0;
        }

        /// <summary>
        /// 取回通道组：保存的仪器通道组在其采集机上，初始化后（与采集机相连）为已连接
        /// </summary>
        public override void GetAllGroupChannel(out string strGroupChannelXML)
        {
            foreach (ChannelGroup group in m_GroupChannelManage.GetAllChannelGroup())
                group.ChangeLink(m_bInit);
            strGroupChannelXML = m_GroupChannelManage.ConvertAllChannelGroupToXML();
        }

        /// <summary>
        /// 轴系设置（ShaftingParam 的 xml）：下发后原样取回
        /// </summary>
        public override void SetShaftingParam(string strChnXML, out int returnValue)
        {
            m_strShaftingXML = strChnXML ?? "";
            returnValue = 1;
        }

        public override void GetShaftingParam(out string strChnXML, out int returnValue)
        {
            strChnXML = m_strShaftingXML;
            returnValue = 1;
        }

        public override void SetUseTeam(int bUseTeam)
        {
            m_bUseTeam = bUseTeam;
        }

        public override void GetUseTeam(out int bUseTeam)
        {
            bUseTeam = m_bUseTeam;
        }

        public override void IsMultiHardWareManage(out string xml, out int bMultiHardWareManage)
        {
            xml = string.Join(",", m_lstManagedMachine);
            bMultiHardWareManage = m_lstManagedMachine.Count > 1 ? 1 : 0;
        }

        /// <summary>
        /// 设备保存的通道零点值：没有设过零点，不返回通道
        /// </summary>
        public override void GetAllChannelZeroValue(out string strBalanceData)
        {
            strBalanceData = "";
        }

        public class OutBlock
        {
            public int nType;
            public long nTotalDataCount;
            public int nChnCount;
            public int nDataCount;
            public float[] data;
        }

        public override void StartSample(string strRunName, int nInstantIndex, int nBlockSize, out int returnValue)
        {
            m_bSampling = true;
            m_SampleStart = DateTime.Now;
            returnValue = 1;
        }

        public override void StopSample(out int returnValue)
        {
            if (m_bSampling)
                SendVideo(DateTime.Now - m_SampleStart);
            returnValue = m_bSampling ? 1 : 0;
            m_bSampling = false;
        }

        private DateTime m_SampleStart;

        /// <summary>
        /// 单个通道的参数（组、IP、类型、通道、单元 → 参数号 → 值）
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, string>> m_DicNotAssicateChnParam = new Dictionary<string, Dictionary<int, string>>();

        public override void ModifyNotAssicateChnParam(int channelGroupID, string strMachineIP, int channelStyle, int channelID, int cellID, int showParamID, string strParamValue, out int result)
        {
            ChangeChannelParam(m_GroupChannelManage.GetNotAssicateChannel, m_DicNotAssicateChnParam, Key(channelGroupID, strMachineIP, channelStyle, channelID, cellID), showParamID, strParamValue);
            result = 1;
        }

        /// <summary>
        /// 每个视频通道（设过 92 帧大小的通道）把本次采样的录像作为一个文件发出：帧率取 93（没有设时为摄像头的当前帧率）
        /// </summary>
        private void SendVideo(TimeSpan sampled)
        {
            foreach (KeyValuePair<string, Dictionary<int, string>> chn in m_DicNotAssicateChnParam)
            {
                string size;
                if (!chn.Value.TryGetValue(ParamShowDefine.SHOW_VIDEO_RECT, out size))
                    continue;
                string[] key = chn.Key.Split('|');
                string[] wh = size.Split('*');
                int fps = int.Parse(SentValue(chn.Value, ParamShowDefine.SHOW_VIDEO_FRAME));
                byte[] avi = Avi(int.Parse(wh[0]), int.Parse(wh[1]), fps, Math.Max(1, (int)(sampled.TotalSeconds * fps)));
                GCHandle pin = GCHandle.Alloc(avi, GCHandleType.Pinned);
                try
                {
                    new AxRenbeToEventMulticaster(this).SampleDataChange64((long)sampled.TotalMilliseconds, "", 1, int.Parse(key[0]), int.Parse(key[2]),
                        int.Parse(key[3]), 0, 0, avi.Length, avi.Length, 0, pin.AddrOfPinnedObject().ToInt64());
                }
                finally
                {
                    pin.Free();
                }
            }
        }

        /// <summary>
        /// 录像写成无压缩 AVI 文件（DHMedia.AviWriter）后取其字节
        /// </summary>
        private static byte[] Avi(int width, int height, int fps, int frames)
        {
            string file = Path.GetTempFileName();
            using (AviWriter writer = new AviWriter { FrameRate = fps })
            using (Bitmap frame = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(frame))
            {
                writer.Open(file, width, height);
                for (int k = 0; k < frames; k++)
                {
                    g.Clear(Color.FromArgb(k % 256, k % 256, k % 256));
                    writer.AddFrame(frame);
                }
            }
            byte[] avi = File.ReadAllBytes(file);
            File.Delete(file);
            return avi;
        }

        public override void IsSampling(out int returnValue)
        {
            returnValue = m_bSampling ? 1 : 0;
        }

        private int m_bSignalSourceHandle;
        private bool m_bSignalSourceStart;

        /// <summary>
        /// 每个通道下发的参数（组、IP、类型、通道、单元 → 参数号 → 值）
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, string>> m_DicChnParam = new Dictionary<string, Dictionary<int, string>>();

        /// <summary>
        /// 信号源每次启动时播放的通道及其幅值、频率、相位
        /// </summary>
        public readonly List<PlayedSource> m_lstPlayedSource = new List<PlayedSource>();

        public class PlayedSource
        {
            public string strChnKey;
            public float fltLevel;
            public float fltFreq;
            public float fltPhase;
        }

        public override void ModifyChannelsParam(string strXML, int showParamID, string strParamValue, out string assicatechn)
        {
            ChangeChannelsParam(m_GroupChannelManage.GetChannel, m_DicChnParam, strXML, showParamID, strParamValue);
            assicatechn = "";
        }

        public override void IsSignalSourceHandle(out int returnValue)
        {
            returnValue = m_bSignalSourceHandle;
        }

        public override void SetSignalSourceHandle(int bHandle)
        {
            m_bSignalSourceHandle = bHandle;
        }

        public override void IsSignalSourceStart(out int returnValue)
        {
            returnValue = m_bSignalSourceStart ? 1 : 0;
        }

        public override void StartSignalSource()
        {
            m_bSignalSourceStart = true;
            foreach (KeyValuePair<string, Dictionary<int, string>> chn in m_DicChnParam)
            {
                if (!chn.Value.ContainsKey(ParamShowDefine.SHOW_GENERATOR_START_FREQ))
                    continue;
                m_lstPlayedSource.Add(new PlayedSource { strChnKey = chn.Key, fltLevel = SourceParam(chn.Value, ParamShowDefine.SHOW_GENERATOR_LEVEL),
                    fltFreq = SourceParam(chn.Value, ParamShowDefine.SHOW_GENERATOR_START_FREQ), fltPhase = SourceParam(chn.Value, ParamShowDefine.SHOW_GENERATOR_PHASE) });
            }
        }

        public override void StopSignalSource()
        {
            m_bSignalSourceStart = false;
        }

        private static void KeepParam(Dictionary<string, Dictionary<int, string>> dic, string key, int nParamID, string strValue)
        {
            if (!dic.ContainsKey(key))
                dic[key] = new Dictionary<int, string>();
            dic[key][nParamID] = strValue;
        }

        private static float SourceParam(Dictionary<int, string> param, int nParamID)
        {
            string value;
            float fltValue;
            return param.TryGetValue(nParamID, out value) && float.TryParse(value, out fltValue) ? fltValue : 0;
        }

        public override void SetValrolorIOProtocol(string dAStoLCS, string lCStoDAS, out int returnValue)
        {
            m_strDAStoLCS = dAStoLCS ?? "";
            returnValue = 1;
        }

        /// <summary>
        /// 设置了 DAS→LCS 协议才有 Valrolor 数据输出
        /// </summary>
        public override void IsSupportValrolorOutData(out int returnValue)
        {
            returnValue = m_strDAStoLCS.Length > 0 ? 1 : 0;
        }

        public override void SetOutDataSourceStatusEx(int nOutDataType, int bUseOutDataSource, string strServerIP, int serverPort, out int returnValue)
        {
            m_DicOutSource[nOutDataType] = new KeyValuePair<int, string>(bUseOutDataSource, strServerIP + ":" + serverPort);
            returnValue = 1;
        }

        public override void GetOutDataSourceStatusEx(int nOutDataType, out int bUseOutDataSource, out string strServerIP, out int serverPort)
        {
            KeyValuePair<int, string> source;
            bUseOutDataSource = 0;
            strServerIP = "";
            serverPort = 0;
            if (!m_DicOutSource.TryGetValue(nOutDataType, out source))
                return;
            bUseOutDataSource = source.Key;
            string[] ipPort = source.Value.Split(':');
            strServerIP = ipPort[0];
            int.TryParse(ipPort[1], out serverPort);
        }

        public override void SendDataOutputChnInfo(string strChnXML, out int returnValue)
        {
            SendDataOutChnInfo(1, strChnXML, out returnValue);
        }

        public override void SendDataOutChnInfo(int nType, string strChnXML, out int returnValue)
        {
            m_DicOutChnXML[nType] = strChnXML;
            returnValue = 1;
        }

        /// <summary>
        /// 只接收已发过通道信息的输出类型的数据，数据须为 float[]，长度为通道数×每通道点数
        /// </summary>
        public override void SendDataOut(int nType, long nTotalDataCount, int nChnCount, int nDataCount, object varChnData, out int returnValue)
        {
            float[] data = varChnData as float[];
            if (!m_DicOutChnXML.ContainsKey(nType) || data == null || data.Length != nChnCount * nDataCount)
            {
                returnValue = 0;
                return;
            }
            m_lstOutBlock.Add(new OutBlock { nType = nType, nTotalDataCount = nTotalDataCount, nChnCount = nChnCount, nDataCount = nDataCount, data = data });
            returnValue = 1;
        }
    }
}
