extern alias WorkFlowChat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Algorithm;
using ObdeVio;
using ViewControl;
using Xunit;
using WF = WorkFlowChat::ViewControl;

namespace Tests.WorkFlowChatTests
{
    /// <summary>
    /// The alarms a work-flow step watches while it runs (OneOperateWorkFlow arms AlarmOperate for
    /// the step's run phase), fed with a live statistic channel made here. Levels: 0 none, 1 warning,
    /// 2 alarm (which drives the automatic stop outputs over the device, not reached here).
    /// </summary>
    public class WorkFlowAlarmTests
    {
        static Signal StatSignal(string name)
        {
            Signal signal = new Signal();
            DataBuffer buffer = new DataBuffer(DataBuffer.STAT_DATA);
            buffer.SetStatBufferSize(16);
            signal.SetDataBuffer(buffer);
            signal.GetAttri().m_IsRealTime = true;
            signal.GetAttri().SetSignalName(name);
            return signal;
        }

        // arms one alarm on the signal as a step does, returns the levels it reports per reading
        static List<int> Levels(string alarmType, double start, double limen1, double limen2, params float[] readings)
        {
            Signal signal = StatSignal("T1");
            WF.WPFAlarmSetParam set = new WF.WPFAlarmSetParam();
            WF.WPFAlarmParam alarm = new WF.WPFAlarmParam();
            alarm.SelectSignal = signal;
            alarm.AlarmTypeName = alarmType;
            alarm.StartValue = start;
            alarm.AlarmLimen1 = limen1;
            alarm.AlarmLimen2 = limen2;
            set.m_ObsWPFAlarmParam.Add(alarm);

            WF.AlarmOperate operate = new WF.AlarmOperate();
            List<int> levels = new List<int>();
            operate.GetAlarmLevelEvent += level => levels.Add(level);
            operate.SetAlarmOperate(null, set, null);
            for (int i = 0; i < readings.Length; i++)
            {
                signal.GetDataBuffer().AddStatData(0, i, readings[i], 0.5 * (i + 1));
                signal.FireDataChangedEvent(true);
            }
            operate.Dispose();
            return levels;
        }

        [Fact]
        public void OverValueAlarm_WarnsFromItsFirstThresholdAboveTheStartValueAndNotBelow()
        {
            // 超值报警 at 100: warning from 10 % above it, alarm from 50 %
            List<int> levels = Levels(WF.STR_PARAM_DEFINE.STR_UP_ALRAM, 100, 10, 50, 95f, 105f, 109f, 111f, 140f);
            Assert.Equal(new List<int> { 0, 0, 0, 1, 1 }, levels);
        }

        [Fact]
        public void LowValueAlarm_WarnsBelowTheStartValueOnly_AndAZeroStartValueNeverAlarms()
        {
            Assert.Equal(new List<int> { 0, 0, 1 }, Levels(WF.STR_PARAM_DEFINE.STR_LOW_ALARM, 100, 10, 50, 150f, 95f, 85f));
            Assert.Equal(new List<int> { 0, 0 }, Levels(WF.STR_PARAM_DEFINE.STR_UP_ALRAM, 0, 10, 50, 1000f, 5000f));
        }

        [Fact]
        public void SlopeAlarm_HoldsItsEndValueOnceTheRampTimeHasPassed()
        {
            // 斜率报警 ramping from 50 to 100 within 10 ms; 100 ms later a steady 100 is on target
            Signal signal = StatSignal("T1");
            WF.WPFAlarmSetParam set = new WF.WPFAlarmSetParam();
            set.m_ObsWPFAlarmParam.Add(new WF.WPFAlarmParam() { SelectSignal = signal, AlarmTypeName = WF.STR_PARAM_DEFINE.STR_SLOPE_ALARM, StartValue = 50, EndValue = 100, StayTime = 0.01, TimeUnit = WF.STR_PARAM_DEFINE.STR_TIMEUNIT_SEC, AlarmLimen1 = 10, AlarmLimen2 = 50 });
            WF.AlarmOperate operate = new WF.AlarmOperate();
            List<int> levels = new List<int>();
            operate.GetAlarmLevelEvent += level => levels.Add(level);
            operate.SetAlarmOperate(null, set, null);
            System.Threading.Thread.Sleep(100);

            signal.GetDataBuffer().AddStatData(0, 0, 100f, 0.5);
            signal.FireDataChangedEvent(true);
            operate.Dispose();
            Assert.Equal(new List<int> { 0 }, levels);
        }

        [Fact]
        public void OverValueAlarm_OnATimeChannel_JudgesItsNewestSample()
        {
            Signal signal = new Signal();
            DataBuffer buffer = new DataBuffer(DataBuffer.TIME_SERIAL_DATA);
            buffer.SetSerialBufferSize(64);
            buffer.Reset();
            signal.SetDataBuffer(buffer);
            signal.GetAttri().m_IsRealTime = true;
            signal.GetAttri().SetSignalName("T1");
            WF.WPFAlarmSetParam set = new WF.WPFAlarmSetParam();
            set.m_ObsWPFAlarmParam.Add(new WF.WPFAlarmParam() { SelectSignal = signal, AlarmTypeName = WF.STR_PARAM_DEFINE.STR_UP_ALRAM, StartValue = 100, AlarmLimen1 = 10, AlarmLimen2 = 50 });
            WF.AlarmOperate operate = new WF.AlarmOperate();
            List<int> levels = new List<int>();
            operate.GetAlarmLevelEvent += level => levels.Add(level);
            operate.SetAlarmOperate(null, set, null);

            // the newest of six samples is 20 % over the start value: a warning
            buffer.AddSerialData(0, 0, 6, new float[] { 95f, 95f, 95f, 95f, 95f, 120f });
            signal.FireDataChangedEvent(true);
            operate.Dispose();
            Assert.Equal(new List<int> { 1 }, levels);
        }

        [Fact]
        public void DisposedAlarm_NoLongerWatchesItsSignal()
        {
            Signal signal = StatSignal("T1");
            WF.WPFAlarmSetParam set = new WF.WPFAlarmSetParam();
            set.m_ObsWPFAlarmParam.Add(new WF.WPFAlarmParam() { SelectSignal = signal, AlarmTypeName = WF.STR_PARAM_DEFINE.STR_UP_ALRAM, StartValue = 100, AlarmLimen1 = 10, AlarmLimen2 = 50 });
            WF.AlarmOperate operate = new WF.AlarmOperate();
            int raised = 0;
            operate.GetAlarmLevelEvent += level => raised++;
            operate.SetAlarmOperate(null, set, null);
            operate.Dispose();

            signal.GetDataBuffer().AddStatData(0, 0, 120f, 0.5);
            signal.FireDataChangedEvent(true);
            Assert.Equal(0, raised);
        }

        [Fact]
        public void StepTimes_AreRaisedToTheConfiguredMinimumInTheirOwnUnit()
        {
            // a key the settings file lacks reads as the 2 s floor
            Assert.Equal(2f / 60, WF.BaseParamOperate.CompareTimeValueMin("NoSuchWorkFlowKey", WF.STR_PARAM_DEFINE.STR_TIMEUNIT_MIN, 0.01f), 5);
            Assert.Equal(3f, WF.BaseParamOperate.CompareTimeValueMin("NoSuchWorkFlowKey", WF.STR_PARAM_DEFINE.STR_TIMEUNIT_MIN, 3f));
            Assert.Equal(2f, WF.BaseParamOperate.CompareTimeValueMin("NoSuchWorkFlowKey", WF.STR_PARAM_DEFINE.STR_TIMEUNIT_SEC, 1f));
            Assert.Equal(1f, WF.BaseParamOperate.CompareTimeValueMin("NoSuchWorkFlowKey", "h", 1f));
        }

        /// <summary>The main controller as a step's commands ask it: the device answers every RS485 command at once.</summary>
        class Controller : RealProxy
        {
            EventHandler<EventArgs> m_Answer;
            object m_HardWare;
            public Channel.GroupChannelManage m_Online;
            public Controller(Type type) : base(type) { }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object value = null;
                if (call.MethodName == "GetHardWareCtrl")
                    value = m_HardWare ?? (m_HardWare = new Controller(typeof(Common.IHardWareCtrl)).GetTransparentProxy());
                else if (call.MethodName == "GetOnLineGroupChannelManage")
                    value = m_Online;
                else if (call.MethodName == "add_EventRS485AutoControl")
                    m_Answer += (EventHandler<EventArgs>)call.Args[0];
                else if (call.MethodName == "RS485AutoControl")
                {
                    m_Answer?.Invoke(this, EventArgs.Empty);
                    value = true;
                }
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void LeftOverStepTime_RunsOnlyTheSubStepsThatFitInIt()
        {
            // a looping step's time left after its whole passes (1 s here) over two 1 s sub-steps runs the first only
            WF.WPFWorkFlowParam step = new WF.WPFWorkFlowParam();
            step.ObsChildWPFWorkFlowParam = new ObservableCollection<WF.WPFWorkFlowChildParam> {
                new WF.WPFWorkFlowChildParam() { ChildStepID = 1, StepTime = 1 }, new WF.WPFWorkFlowChildParam() { ChildStepID = 2, StepTime = 1 } };
            WF.ChildStepOperateWorkFlow child = new WF.ChildStepOperateWorkFlow();
            child.SetBaseChildParam((Common.IMainController)new Controller(typeof(Common.IMainController)).GetTransparentProxy());
            child.SetWorkParam(step);
            List<string> run = new List<string>();
            child.GetChildStepIDEvent += id => run.Add(id);

            child.RunLeft(1);
            Assert.Equal(new List<string> { "0_1" }, run);
        }

        [Fact]
        public void ASavedRS485Row_FindsItsRS422ChannelByName()
        {
            // a saved RS485 row names its channel by the RS422 channel's detail, which loading looks up
            Channel.GroupChannelManage online = new Channel.GroupChannelManage();
            online.GetAllChannelGroup().Add(Tests.HardChannelTests.ChannelGroupTests.MakeGroup("127.0.0.1", 1, Channel.CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE, Channel.CHANNEL_STYLE.RS422_CHANNEL_STYLE));
            Channel.HardChannel rs485 = online.GetAllChannelGroup()[0].GetAllChannel()[1];
            rs485.m_cDetail = "RS485-1";
            Controller controller = new Controller(typeof(Common.IMainController)) { m_Online = online };
            new WF.ExportAndImportFile().SetParam((Common.IMainController)controller.GetTransparentProxy());

            Assert.Same(rs485, WF.ExportAndImportFile.GetRS485HardChannel("RS485-1"));
        }
    }

    /// <summary>
    /// Utility.ImportsDir is shared state, so this runs with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class WorkFlowPluginTests
    {
        [Fact]
        public void ShippedPluginList_LeadsTheManagerToTheWorkFlowChartsPlugIn()
        {
            const string key = "900AC1DE-3BEA-402C-B7C0-344010764A41";
            string dir = Path.Combine(Path.GetTempPath(), "wfimports" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Imports", "plugin.xml"), dir + "plugin.xml");
            Type t = typeof(WF.ChatPlugIn);
            File.Copy(t.Assembly.Location, dir + Path.GetFileName(t.Assembly.Location));

            string old = Utility.ImportsDir;
            Utility.ImportsDir = dir;
            try
            {
                PluginInfo info = new ChatPluginManage().GetPluginInfo(key);
                Assert.Equal(new Guid(key), info.Key);
                Assert.Equal("/WorkFlowChat;Component/Source/Images/WorkFlowChat.png", info.Icon);
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
