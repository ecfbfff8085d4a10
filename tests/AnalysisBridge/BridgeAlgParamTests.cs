extern alias AnalysisBridge;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Algorithm;
using ObdeVio;
using Tests.AnalysisManageTests;
using Xunit;
using BridgeAlgParam = AnalysisBridge::Algorithm.BridgeAlgParam;

namespace Tests.AnalysisBridgeTests
{
    [Collection("FuntionLib.Funtion")]
    public class BridgeAlgParamTests
    {
        static Signal Chn(int machine, int chn)
        {
            Signal s = new Signal();
            s.GetAttri().m_MachineID = machine;
            s.GetAttri().m_MacChnID = (ushort)chn;
            return s;
        }

        [Fact]
        public void OutputSignalsAreTheBoundChannelsThatThePackDefinesSelect()
        {
            // 机器5: 通道0→序号0, 通道1→序号1; 机器6: 通道0→序号2; 包"1,2"选序号1和2, 格式不对的包跳过
            File.WriteAllText(Path.Combine(Utility.CfgDir, "MapBridge.ini"),
                "[System]\r\nTargetPort=9000\r\nOutputSignalPackCount=2\r\n" +
                "[MachineInfo]\r\nMachineCount=2\r\nMachine0=5\r\nMachine1=6\r\n" +
                "[OutMachine0]\r\nChannelCount=2\r\nOutChannel0=101\r\nOutChannel1=102\r\n" +
                "[OutMachine1]\r\nChannelCount=1\r\nOutChannel0=201\r\n" +
                "[OutputSignalPack]\r\nPackDefine0=1,2\r\nPackDefine1=7\r\n");
            Signal a = Chn(5, 1), b = Chn(6, 0), c = Chn(5, 0), stray = Chn(9, 0);
            BridgeAlgParam param = new BridgeAlgParam();
            param.ReadDataFromFile(new List<Signal> { c, b, a, stray });

            Assert.Equal(9000, param.TargetPort);
            Assert.Equal(new[] { a, b }, param.GetAllSignal());
            Assert.Equal(new[] { 102, 201 }, param.GetAllOutputSignalinfo().ConvertAll(i => i.SensorID));
        }

        // Two channels of the online AnalysisManage (64 Hz, 2 × 16 samples) go out through the group of the listed
        // plug-in's analysis, started
        // as the panel's OK does (BridgePanel.btnOK_Click), to a listener on loopback: every reading arrives with its
        // sensor, its value and its time, 15.625 ms apart.
        [Fact]
        public void OnlineReadingsArePostedWithTheirValuesAndTimes()
        {
            OnlineChannels chans = new OnlineChannels(64f, "a", "b");
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // the channels are numbered from 1: OutChannel1 and 2 (indexes 1 and 2) are theirs
            File.WriteAllText(Path.Combine(Utility.CfgDir, "MapBridge.ini"),
                "[System]\r\nTargetHostIp=127.0.0.1\r\nTargetPort=" + port + "\r\n" +
                "[MachineInfo]\r\nMachineCount=1\r\nMachine0=" + chans.Signals[0].GetMachineID() + "\r\n" +
                "[OutMachine0]\r\nChannelCount=3\r\nOutChannel1=101\r\nOutChannel2=102\r\n" +
                "[OutputSignalPack]\r\nPackDefine0=1,2\r\n");
            Analysis bridge = chans.JoinPlugin("6E494663-1894-4DC9-B090-0051D76DE31E");
            // the listed plug-in loads as its own copy of the types this test names: its group is reached by name
            dynamic group = bridge.CreateGroup(0);
            group.ReadDataFromFile(chans.Signals.ConvertAll(s => (Signal)s));
            group.CancelUDP();
            group.InitPackage();
            group.UpdateGroup();
            // the sender's thread start holds a WPF MessageBox, which Mono cannot load: all is prepared before it, and
            // its send loop runs here as that thread would
            try { chans.Start(); }
            catch (FileNotFoundException) { }
            object sender = group.Algorithms[0].m_SendUDPData;
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            sender.GetType().GetField("m_bThreadStop", flags).SetValue(sender, false);
            new Thread(() => sender.GetType().GetMethod("SendRealTimeData", flags).Invoke(sender, null)) { IsBackground = true }.Start();
            for (int n = 0; n < 32; n += 16)
                chans.Feed(Enumerable.Range(n, 16).SelectMany(i => new[] { 0.5f * i, 10f - i }).ToArray());

            List<string[]> readings = new List<string[]>();
            while (readings.Count < 64)
            {
                Task<HttpListenerContext> post = server.GetContextAsync();
                Assert.True(post.Wait(5000));
                using (StreamReader body = new StreamReader(post.Result.Request.InputStream))
                    readings.AddRange(body.ReadToEnd().Substring("username=".Length).Split('@').Select(r => r.Split(',')));
                post.Result.Response.Close();
            }
            group.CancelUDP();
            server.Stop();

            Func<string[], double> ms = r => DateTime.ParseExact(r[1], "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture).Ticks / 1e4;
            string[][] a = readings.Where(r => r[0] == "101").ToArray(), b = readings.Where(r => r[0] == "102").ToArray();
            Assert.Equal(32, a.Length);
            for (int i = 0; i < 32; i++)
            {
                Assert.Equal(0.5 * i, double.Parse(a[i][2]));
                Assert.Equal(10 - i, double.Parse(b[i][2]));
                Assert.Equal(a[i][1], b[i][1]);
                Assert.InRange(ms(a[i]) - ms(a[0]), i * 15.625 - 1, i * 15.625 + 1);
            }
        }
    }
}
