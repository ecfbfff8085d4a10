extern alias AnalysisExperimentUDP;
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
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
    public class SendUDPDataTests
    {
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
            typeof(SendUDPData).GetField("sendRealTimeEndIP", flags).SetValue(sender, new IPEndPoint(IPAddress.Loopback, port));
            typeof(SendUDPData).GetField("udpcSend", flags).SetValue(sender, new UdpClient(0));
            typeof(SendUDPData).GetField("m_bThreadStop", flags).SetValue(sender, false);
            Thread thread = new Thread(() => typeof(SendUDPData).GetMethod("SendRealTimeData", flags).Invoke(sender, null)) { IsBackground = true };
            typeof(SendUDPData).GetField("m_SendThread", flags).SetValue(sender, thread);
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
