extern alias TrialChat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Algorithm;
using Channel;
using Xunit;
using VirChnAlgorithm = TrialChat::ViewControl.VirChnAlgorithm;
using VirChnGroup = TrialChat::ViewControl.VirChnGroup;
using WpfSignal = TrialChat::ViewControl.WpfSignal;

namespace Tests.TrialChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class VirChnAlgorithmTests
    {
        static Signal MakeSignal(string serial, int type)
        {
            Signal signal = new Signal();
            signal.SetSerialNumber(serial);
            signal.SetSignalType(type);
            return signal;
        }

        [Fact]
        public void VirtualChannel_ShowsTheFormulaOfTheChannelValuesInTheTopTable()
        {
            Signal load = MakeSignal("L1", 1);
            Signal area = MakeSignal("A1", 1);
            var alg = new VirChnAlgorithm();
            // VirtualWindow hands the formula with each name replaced by 'serial:type'
            alg.AnalysisInput(new List<Signal> { area, load }, "'L1:1'/'A1:1'*2", "'Load'/'Area'*2");
            Assert.True(alg.IsSucess);

            // DataMgr passes the channels' current values in the order GetCalSignal gives
            var current = new Dictionary<Signal, float> { { load, 12f }, { area, 4f } };
            alg.CalResult(alg.GetCalSignal().Select(s => current[s]).ToList());

            var row = new WpfSignal(null, alg.GetVirSignal());
            row.GetCurrentPosValue();
            Assert.Equal(6f, row.SignalVal);
            Assert.Equal("6", row.TopTableData);
        }

        [Fact]
        public void FormulaNamingAChannelNotGiven_FailsAndComputesNothing()
        {
            var alg = new VirChnAlgorithm();
            alg.AnalysisInput(new List<Signal> { MakeSignal("L1", 1) }, "'L1:1'+'X9:1'", "'Load'+'X'");
            Assert.False(alg.IsSucess);
            Assert.Empty(alg.GetCalSignal());
            Assert.StartsWith("|", alg.GetLayOutString(true));

            alg.CalResult(new List<float> { 5f });
            var row = new WpfSignal(null, alg.GetVirSignal());
            row.GetCurrentPosValue();
            Assert.Equal(0f, row.SignalVal);
        }

        [Fact]
        public void VirtualChannelWhoseInputsAreNotLoaded_RefreshStillEnds()
        {
            var group = new VirChnGroup();
            VirChnAlgorithm alg = group.AddAlgorithm();
            alg.AnalysisInput(new List<Signal> { MakeSignal("L1", 1), MakeSignal("A1", 1) }, "'L1:1'/'A1:1'*2", "'Load'/'Area'*2");
            // TrialGlobal hands the analysis data manager the loaded signals, here only the virtual one
            Type type = typeof(VirChnAlgorithm).Assembly.GetType("ViewControl.DataMgr");
            object mgr = type.GetMethod("CreateDataMgr").Invoke(null, new object[] { false });
            type.GetMethod("InitSignals").Invoke(mgr, new object[] { new List<HardChannel> { null }, new List<Signal> { alg.GetVirSignal() }, group });
            Task refresh = Task.Run(() => type.GetMethod("RefreshData").Invoke(mgr, null));
            Assert.True(refresh.Wait(5000));
        }
    }
}
