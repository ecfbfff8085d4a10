extern alias AnalysisBridge;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using ObdeVio;
using Xunit;
using BridgeAlgParam = AnalysisBridge::Algorithm.BridgeAlgParam;

namespace Tests.AnalysisBridgeTests
{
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
    }
}
