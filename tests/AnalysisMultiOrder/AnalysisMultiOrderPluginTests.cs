extern alias AnalysisMultiOrder;
extern alias MultiOrderAlgorithm;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using Algorithm;
using ObdeVio;
using Xunit;
using AnalysisMultiOrderPlugin = AnalysisMultiOrder::Algorithm._AnalysisPlugin;
using AnalysisOrder = AnalysisMultiOrder::Algorithm.AnalysisOrder;
using OrderGroup = MultiOrderAlgorithm::Algorithm.OrderGroup;
using OrderDefine = MultiOrderAlgorithm::Algorithm.OrderDefine;

namespace Tests.AnalysisMultiOrderTests
{
    // The plug-in's analysis (Imports/AnalysisMultiOrder.dll) holds multi-order groups and, online with the port
    // setting on, serves their equipment description to a client on this machine.
    public class AnalysisMultiOrderPluginTests
    {
        [Fact]
        public void OnlineTheEquipmentDescriptionIsServedOnTheSetPort()
        {
            int port = FreePort();
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            ini.WriteString("SystemParameter", "DHJ1402", "1");
            ini.WriteString("SystemParameter", "AlreVikPort", port.ToString());
            try
            {
                AnalysisOrder analysis = new AnalysisMultiOrderPlugin().GetAnalysis(new XmlDocument().CreateElement("Analysis")) as AnalysisOrder;
                Assert.NotNull(analysis);
                analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
                analysis.m_Query = new MainController.AnalysisQuery { m_RotateValue = 5 };
                Assert.Null(analysis.CreateGroup(OrderDefine.OrderType + 1));
                OrderGroup group = (OrderGroup)analysis.CreateGroup(OrderDefine.OrderType);
                Assert.Same(group, analysis.GetOrderGroup());
                group.OrderUpLimit = 10;
                group.OrderResolution = 8;

                analysis.IsOnLine = true;
                analysis.PrepareSample(new Sample_Info());

                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    client.ReceiveTimeout = 5000;
                    byte[] packet = new byte[20 + 4 + 76];
                    NetworkStream stream = client.GetStream();
                    for (int read = 0; read < packet.Length; )
                    {
                        int n = stream.Read(packet, read, packet.Length - read);
                        Assert.True(n > 0);
                        read += n;
                    }
                    // header: signature, command 101 (equipment), length of the group count and one group record
                    Assert.Equal(0x55AAAA55, BitConverter.ToInt32(packet, 0));
                    Assert.Equal(101, BitConverter.ToInt32(packet, 4));
                    Assert.Equal(4 + 76, BitConverter.ToInt32(packet, 12));
                    Assert.Equal(1, BitConverter.ToInt32(packet, 20));
                    // the group's record after its 32-byte name: points per cycle (twice the order limit), cycles
                    Assert.Equal(20, BitConverter.ToInt32(packet, 24 + 32 + 12));
                    Assert.Equal(8, BitConverter.ToInt32(packet, 24 + 32 + 16));
                    Assert.Equal(0, BitConverter.ToInt32(packet, 24 + 72));   // no channels yet
                }
            }
            finally
            {
                ini.WriteString("SystemParameter", "DHJ1402", "0");
            }
        }

        // A multi-order group's window, set as its panel sets it, comes back when the saved project reopens the group.
        [Fact]
        public void TheChosenWindowComesBackWhenTheSavedGroupIsReopened()
        {
            AnalysisOrder analysis = new AnalysisMultiOrderPlugin().GetAnalysis(new XmlDocument().CreateElement("Analysis")) as AnalysisOrder;
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            analysis.SetDir(dir);
            analysis.m_Query = new MainController.AnalysisQuery { m_RotateValue = 5 };
            OrderGroup group = (OrderGroup)analysis.CreateGroup(OrderDefine.OrderType);
            group.WinType = WIN_TYPE.WIN_TYPE_FLATTOP;
            XmlElement node = new XmlDocument().CreateElement("Group");
            group.SaveGroup(node);

            AnalysisOrder reopened = new AnalysisMultiOrderPlugin().GetAnalysis(new XmlDocument().CreateElement("Analysis")) as AnalysisOrder;
            reopened.SetDir(dir);
            reopened.m_Query = new MainController.AnalysisQuery { m_RotateValue = 5 };
            OrderGroup loaded = (OrderGroup)reopened.CreateGroup(OrderDefine.OrderType);
            loaded.LoadGroup(node, dir, false, false);
            Assert.Equal(WIN_TYPE.WIN_TYPE_FLATTOP, loaded.WinType);
        }

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
