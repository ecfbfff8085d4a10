extern alias AnalysisExperimentUDP;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading;
using Algorithm;
using Channel;
using DHHardWare;
using LorveRa;
using ObdeVio;
using Tests.AnalysisManageTests;
using Xunit;
using CommonDefine = AnalysisExperimentUDP::Algorithm.CommonDefine;
using Package = AnalysisExperimentUDP::Algorithm.Package;
using SendUDPData = AnalysisExperimentUDP::Algorithm.SendUDPData;
using SendUDPParam = AnalysisExperimentUDP::Algorithm.SendUDPParam;
using UDPSignalDeal = AnalysisExperimentUDP::Algorithm.UDPSignalDeal;
using UDPSignalInfo = AnalysisExperimentUDP::Algorithm.UDPSignalInfo;

namespace Tests.AnalysisExperimentUDPTests
{
    // The packets go to this machine's loopback, never to the multicast address the settings name.
    [Collection("FuntionLib.Funtion")]
    public class SendUDPDataTests
    {
        /// <summary>
        /// The project as the algorithm asks it at the sampling start. DHProject holds a WPF window field Mono cannot
        /// load: this answers as it does, the zero values from HardWareUser over the device stand-in, and no range.
        /// </summary>
        class Project : RealProxy
        {
            readonly HardWareUser m_HardWare = (HardWareUser)FormatterServices.GetUninitializedObject(typeof(HardWareUser));
            public Project() : base(typeof(IProject))
            {
                typeof(HardWareUser).GetField("m_HardWareControl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_HardWare, new RenbeToDevice());
            }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object ret = call.MethodName == "GetAllChannelZeroValue" ? m_HardWare.GetAllChannelZeroValue().ConvertAll(k => k.ConvertToAnalogKey()) : (object)"";
                return new ReturnMessage(ret, null, 0, call.LogicalCallContext, call);
            }
        }

        // Two live channels at 100 Hz mapped by the settings file to UDP ids 100/101 in package 73 (10 Hz, 10 samples
        // a packet); the panel's OK with the listener's address; sampling started and 2 s of samples fed in one block. The plug-in
        // is loaded from Imports (its own copy of the types), so its settings are reached by name.
        [Fact]
        public void TwoLiveChannelsReachTheListenerValueByValue()
        {
            string ini = Path.GetTempFileName();
            File.WriteAllText(ini, "[System]\nFreqTypeCount=1\n[FreqType0]\nFreqNumber=1\nFreq0=0,1000,10,10\n[UDPGroup]\nGroupCount=2\n"
                + "[OutUdpGroup1]\nChannelCount=3\nOutudpChannel1=100\nOutudpChannel2=101\n[Packet]\nPacketNumber=1\nPacket0=73,2,100,0\n");
            OnlineChannels channels = new OnlineChannels(100, "c0", "c1");
            Analysis analysis = channels.JoinPlugin("0F890522-B885-478C-8B06-7EE8E94BD3B0");
            Type define = analysis.GetType().Assembly.GetType("Algorithm.CommonDefine");
            FieldInfo settings = define.GetField("m_IniFile");
            object shipped = settings.GetValue(null);
            Action<object> use = file => { settings.SetValue(null, file); define.GetMethod("InitSendPackageParam", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null); };
            List<int> output = (List<int>)define.GetField("OutputPackSerialNum").GetValue(null);
            use(new CommonIniFile(ini));
            output.Add(73);
            dynamic group = null;
            using (UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            try
            {
                receiver.Client.ReceiveTimeout = 5000;
                analysis.m_Project = (IProject)new Project().GetTransparentProxy();
                group = analysis.CreateGroup(0);
                group.SetTargetHostIp("127.0.0.1");
                group.SetTargetPort(((IPEndPoint)receiver.Client.LocalEndPoint).Port);
                // ExperimentUDPPanel.btnOK_Click
                CommonIniFile file = (CommonIniFile)settings.GetValue(null);
                file.WriteString("System", "TargetHostIp", (string)group.GetTargetHostIP());
                file.WriteString("System", "TargetPort", group.GetTargetPort().ToString());
                List<Signal> signals = new List<Signal>(), virtuals = new List<Signal>();
                channels.Manage.m_OnlineSignalQuery.FindSignal((List<int>)group.GetInputSignalID(0), ref signals, true, false);
                channels.Manage.m_OnlineSignalQuery.FindSignal(new List<int> { 2 }, ref virtuals, true, false);
                group.ReadDataFromFile(signals, virtuals);
                group.CancelUDP();
                group.InitPackage();
                group.UpdateGroup();

                // the sampling start stops at the thread start, which Mono cannot load; the test sets what it sets
                Assert.Throws<FileNotFoundException>(() => channels.Start());
                DHAlgorithm alg = ((Group)group).Algorithms[0];
                StartThread(alg.GetType().GetField("m_SendUDPData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(alg),
                    new IPEndPoint(IPAddress.Parse((string)group.GetTargetHostIP()), (int)group.GetTargetPort()));
                float[] samples = new float[400];
                for (int i = 0; i < 200; i++)
                {
                    samples[2 * i] = 0.25f * i;
                    samples[2 * i + 1] = 3 - 0.5f * i;
                }
                channels.Feed(samples);
                IPEndPoint from = null;
                for (int k = 0; k < 20; k++)
                {
                    byte[] got = receiver.Receive(ref from);
                    Assert.Equal(138, got.Length);
                    Assert.Equal(new[] { k, 10 * k, 100, 101 }, new[] { BitConverter.ToInt32(got, 12), BitConverter.ToInt32(got, 46), BitConverter.ToInt16(got, 50), BitConverter.ToInt16(got, 52) });
                    for (int j = 0; j < 10; j++)
                    {
                        Assert.Equal(0.25f * (10 * k + j), BitConverter.ToSingle(got, 54 + 4 * j));
                        Assert.Equal(3 - 0.5f * (10 * k + j), BitConverter.ToSingle(got, 94 + 4 * j));
                    }
                }
            }
            finally
            {
                group?.CancelUDP();
                output.Remove(73);
                use(shipped);
                File.Delete(ini);
            }
        }

        static UDPSignalDeal Deal(short serial, int sendFreq, params float[] samples)
        {
            UDPSignalInfo chn = new UDPSignalInfo { UDPChnId = 5 };
            chn.m_lstData.AddRange(samples);
            Package package = new Package { PackageSerialNumber = serial, PackageID = 3, SampleFreq = 1000, SendFreq = sendFreq, DataCount = 40 };
            package.m_lstValidSignalInfo.Add(chn);
            return new UDPSignalDeal { m_Package = package, m_SendUDPParam = new SendUDPParam { DataCount = (short)samples.Length } };
        }

        // PrepareSample's thread start holds a WPF MessageBox (for a bad address), which Mono cannot
        // load; this sets what it sets (the target, a socket on any port, the cycle) and runs its send loop.
        static void Start(SendUDPData sender, UDPSignalDeal deal, int port)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(SendUDPData).GetField("m_lstSourceSignalDeal", flags).SetValue(sender, new[] { deal });
            typeof(SendUDPData).GetMethod("SetCommonNum", flags).Invoke(sender, null);
            StartThread(sender, new IPEndPoint(IPAddress.Loopback, port));
        }

        // What the thread start (CreateSendDataThread) sets after PrepareSample's cycle: the target, a socket on any
        // port, and the send loop.
        static void StartThread(object sender, IPEndPoint target)
        {
            Type type = sender.GetType();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            type.GetField("sendRealTimeEndIP", flags).SetValue(sender, target);
            type.GetField("udpcSend", flags).SetValue(sender, new UdpClient(0));
            type.GetField("m_bThreadStop", flags).SetValue(sender, false);
            Thread thread = new Thread(() => type.GetMethod("SendRealTimeData", flags).Invoke(sender, null)) { IsBackground = true };
            type.GetField("m_SendThread", flags).SetValue(sender, thread);
            thread.Start();
        }

        [Fact]
        public void AFullCycleOfPacketsIsSentToTheTargetHost()
        {
            using (UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                receiver.Client.ReceiveTimeout = 5000;
                UDPSignalDeal deal = Deal(71, 10, 1.5f, -2f, 4f);
                CommonDefine.OutputPackSerialNum.Add(71);
                SendUDPData sender = new SendUDPData();
                try
                {
                    Start(sender, deal, ((IPEndPoint)receiver.Client.LocalEndPoint).Port);
                    byte[] packet = deal.SaveUPDDataToBuffer();
                    // a 10 Hz package fills all ten slots of a cycle; nothing goes out before the cycle is whole
                    for (int i = 0; i < 10; i++)
                    {
                        Assert.True(sender.AddRealTimeData(deal.m_Package, packet, null, null));
                    }
                    IPEndPoint from = null;
                    byte[] got = receiver.Receive(ref from);
                    Assert.Equal(54 + 2 + 12, got.Length);
                    Assert.Equal(new byte[] { 0x55, 0xAA, 0xAA, 0x55 }, new[] { got[0], got[1], got[2], got[3] });
                    Assert.Equal(got.Length, BitConverter.ToInt32(got, 4));
                    Assert.Equal(3, BitConverter.ToInt32(got, 12));
                    Assert.Equal(71, BitConverter.ToInt16(got, 16));
                    Assert.Equal(1000.0, BitConverter.ToDouble(got, 38));
                    Assert.Equal(40, BitConverter.ToInt32(got, 46));
                    Assert.Equal(5, BitConverter.ToInt16(got, 50));
                    Assert.Equal(-2f, BitConverter.ToSingle(got, 56));
                    Assert.Equal(new byte[] { 0xAA, 0x55, 0x55, 0xAA }, new[] { got[64], got[65], got[66], got[67] });
                }
                finally
                {
                    sender.Dispose();
                    CommonDefine.OutputPackSerialNum.Remove(71);
                }
            }
        }

        // a package whose first channel holds no samples yet gives no packet, and the sender refuses it
        [Fact]
        public void AnEmptyChannelGivesNoPacket()
        {
            UDPSignalDeal deal = Deal(72, 10);
            Assert.Null(deal.SaveUPDDataToBuffer());
            Assert.False(new SendUDPData().AddRealTimeData(deal.m_Package, null, null, null));
        }
    }
}
