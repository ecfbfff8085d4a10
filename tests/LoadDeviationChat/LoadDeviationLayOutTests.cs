extern alias LoadDeviationChat;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using Xunit;
using LD = LoadDeviationChat::ViewControl;

namespace Tests.LoadDeviationChatTests
{
    public class LoadDeviationLayOutTests
    {
        static Signal Channel(int machine, int chn)
        {
            Signal signal = new Signal();
            signal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            signal.GetAttri().m_MachineID = machine;
            signal.GetAttri().m_MacChnID = (ushort)chn;
            return signal;
        }

        // LoadDeviationLayOut is internal: ParamSetupView calls it to save and load the groups
        static void Call(string method, params object[] args)
        {
            typeof(LD.WpfParam).Assembly.GetType("ViewControl.LoadDeviationLayOut").GetMethod(method).Invoke(null, args);
        }

        [Fact]
        public void SavedGroups_LoadBackWithTheirDesignValuesAndChannels()
        {
            string path = Path.Combine(Path.GetTempPath(), "LoadDeviation_" + System.Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                Signal monitored = Channel(1, 3);
                LD.WpfParam bound = new LD.WpfParam { GroupId = 1, PositionExplain = "left pier", DesignValue = 250.5f };
                bound.LoadSignal = new LD.WpfSignal(monitored);
                LD.WpfParam unbound = new LD.WpfParam { GroupId = 2, PositionExplain = "right pier", DesignValue = 80f };
                Call("SaveLayOut", path, new List<LD.WpfParam> { bound, unbound });

                // the test is opened again with the same channels, in another order
                LD.LoadDeviationModel model = new LD.LoadDeviationModel();
                model.m_lstSignal.Add(Channel(1, 2));
                model.m_lstSignal.Add(monitored);
                Call("LoadLayOut", path, model);

                Assert.Equal(2, model.m_WpfParams.Count);
                Assert.Equal(1, model.m_WpfParams[0].GroupId);
                Assert.Equal("left pier", model.m_WpfParams[0].PositionExplain);
                Assert.Equal(250.5f, model.m_WpfParams[0].DesignValue);
                Assert.Same(monitored, model.m_WpfParams[0].LoadSignal.Signal);
                Assert.True(model.m_WpfParams[0].IsValid());
                // a group saved without a channel stays without one
                Assert.Equal(80f, model.m_WpfParams[1].DesignValue);
                Assert.False(model.m_WpfParams[1].IsValid());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
