extern alias DemarcateChat;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Algorithm;
using Channel;
using Common;
using DemarcateChat::DemarcateChat;
using Xunit;

namespace Tests.DemarcateChatTests
{
    /// <summary>
    /// The calibration chat's parameter manager (CalibrateParamManager): it keeps a copy of each
    /// calibrated channel, puts the signals into raw mode while points are read, and hands the fit
    /// of the standard values against the readings to the hardware as the channel's calibration.
    /// The main controller and the hardware (handed in by the host) record what they are asked.
    /// </summary>
    public class CalibrateParamManagerTests
    {
        // Main controller and hardware: every call is recorded by name with its arguments; the
        // online group manage is empty (no channel to key), bool queries answer true.
        class Recorder : RealProxy
        {
            public List<IMethodCallMessage> m_lstCall = new List<IMethodCallMessage>();
            public Recorder(System.Type type) : base(type) { }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                m_lstCall.Add(call);
                System.Type ret = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object value = null;
                if (ret == typeof(GroupChannelManage)) value = new GroupChannelManage();
                else if (ret == typeof(bool)) value = true;
                else if (ret == typeof(List<HardChannel>)) value = new List<HardChannel>();
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
            public List<string> Names()
            {
                return m_lstCall.ConvertAll(c => c.MethodName);
            }
            public List<IMethodCallMessage> Calls(string name)
            {
                return m_lstCall.FindAll(c => c.MethodName == name);
            }
        }

        Recorder m_Controller = new Recorder(typeof(IMainController));
        Recorder m_Hardware = new Recorder(typeof(IHardWareCtrl));
        WPFDemarcateParam m_Param = new WPFDemarcateParam();
        CalibrateParamManager m_Manager = new CalibrateParamManager();

        public CalibrateParamManagerTests()
        {
            m_Manager.SetParam((IHardWareCtrl)m_Hardware.GetTransparentProxy(),
                (IMainController)m_Controller.GetTransparentProxy(), m_Param);
            m_Controller.m_lstCall.Clear();
        }

        // a pressure channel read out in mV: 0..100 kPa gives 0.2..5.2 mV
        static readonly float[] Standard = { 0f, 25f, 50f, 75f, 100f };
        static readonly float[] Readings = { 0.2f, 1.45f, 2.7f, 3.95f, 5.2f };

        static TimeSignal Sensor(out HardChannel channel)
        {
            channel = new HardChannel();
            channel.m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE;
            TimeSignal signal = new TimeSignal();
            signal.SetSerialNumber("1-1");
            return signal;
        }

        static CalibrateParam SignalCalibrate(Signal signal)
        {
            object value;
            Assert.True(signal.GetParamValue("Calibrate", null, out value));
            return (CalibrateParam)value;
        }

        static Dictionary<Signal, Dictionary<string, CalibrateValue>> Points(Signal signal)
        {
            Dictionary<string, CalibrateValue> points = new Dictionary<string, CalibrateValue>();
            for (int i = 0; i < Standard.Length; i++)
            {
                points.Add(i.ToString(), new CalibrateValue { bCalibrate = true, fltStandValue = Standard[i], fltMeasureValue = Readings[i] });
            }
            return new Dictionary<Signal, Dictionary<string, CalibrateValue>> { { signal, points } };
        }

        // the header's calculation: a linear single-stroke fit of the standard values on the readings
        static float[] LinearFit()
        {
            Calibration calibration = new Calibration();
            calibration.SetParam(0, 1);
            calibration.CalCalibrationInfo(0, 1, Standard.Length, Readings, Standard);
            return new float[] { calibration.m_fCoefficient[0], calibration.m_fCoefficient[1] };
        }

        [Fact]
        public void FitOfStandardValuesOnReadings_IsWrittenToTheChannelAsItsCalibration()
        {
            HardChannel channel;
            TimeSignal signal = Sensor(out channel);
            m_Manager.BackUp(signal, channel);
            m_Param.StepValue = 25f;
            m_Param.CycleCount = 1;
            m_Manager.SetCloneDemarcateParamStepValue(m_Param);
            m_Manager.SetCloneDemarcateParamCycleCount(m_Param);

            // reading the points: the signal shows raw values (order 0) under the fitted coefficient type
            m_Manager.ActionBeforeStartDemarcate(new List<Signal> { signal });
            Assert.Equal(0, SignalCalibrate(signal).m_nCalPower);
            object type;
            Assert.True(signal.GetParamValue("UseCoiefType", null, out type));
            Assert.Equal((byte)Define.E_CalCoefType.COEF_BY_FIT, (byte)type);

            m_Manager.SetCalbirateProcessValue(Points(signal));
            float[] coef = LinearFit();
            m_Manager.SetDemarcateCoief(signal, coef);
            CalResult result = new CalResult { m_Signal = signal, UserResult = true, UseBCoief = true, fltB = coef[0], fltK = coef[1] };
            m_Controller.m_lstCall.Clear();
            m_Manager.UseOrNotUseDemarcateResult(new List<CalResult> { result });

            IMethodCallMessage modify = Assert.Single(m_Hardware.Calls("ModifyParam"));
            CalibrateParam sent = (CalibrateParam)modify.Args[1];
            Assert.True(sent.m_bCalibrate);
            Assert.True(sent.m_bUseResult);
            Assert.Equal(1, sent.m_nCalPower);
            for (int i = 0; i < Standard.Length; i++)
            {
                Assert.Equal(Standard[i], sent.GetValue(Readings[i]), 2);
            }
            Assert.Equal(25f, sent.GetPedometer());
            List<CalibrateValue> points = (List<CalibrateValue>)modify.Args[2];
            Assert.Equal(Standard, points.ConvertAll(p => p.fltStandValue).ToArray());
            Assert.Equal(Readings, points.ConvertAll(p => p.fltMeasureValue).ToArray());
            // sampling is stopped while the channel changes, and started again after
            Assert.Equal(new List<string> { "ShowTip", "StopSample", "ScopSample", "HideTip" }, m_Controller.Names());
            // the user's channel is untouched: the copy was calibrated
            Assert.False(channel.m_CalibrateParam.m_bCalibrate);
        }

        // Two channels read at 0..40 in steps of 10: u = 0.5 + 0.25P mV, and u = -1 + 0.125P mV with a
        // scatter that leaves its line unchanged. The value table holds a reference row and a reading
        // row per point and fills the reference rows (DemarcateValue.Init); the points are read into
        // the reading rows (DemarcateHeader.GetDemarcatItem); the fit takes the reading rows as
        // measured and the others as reference (DemarcateHeader.btnCalClick).
        [Fact]
        public void ReferenceAndReadingRows_GiveEachChannelItsLine()
        {
            float[][] u = { new[] { 0.5f, 3f, 5.5f, 8f, 10.5f }, new[] { -0.95f, 0.15f, 1.5f, 2.85f, 3.95f } };
            List<WPFDemarcateParam> rows = new List<WPFDemarcateParam>();
            for (int i = 1; i <= 5; i++)
                foreach (string ss in new[] { WPFDemarcateParam.StandardValue, WPFDemarcateParam.ShiZhi })
                {
                    WPFDemarcateParam tx = new WPFDemarcateParam { PointIndex = i, BuChangeOrShiZhi = ss, fltResult = new float?[2] };
                    if (ss == WPFDemarcateParam.StandardValue)
                        tx.fltResult[0] = tx.fltResult[1] = 10f * (i - 1);
                    rows.Add(tx);
                }
            List<WPFDemarcateParam> reading = rows.FindAll(s => s.BuChangeOrShiZhi == WPFDemarcateParam.ShiZhi);
            Assert.Equal(5, reading.Count);
            for (int n = 0; n < 5; n++)
                reading[n].fltResult = new float?[] { u[0][n], u[1][n] };

            List<CalResult> results = new List<CalResult>();
            float[] nonLinear = { 0f, 0.02f };
            for (int c = 0; c < 2; c++)
            {
                HardChannel channel;
                TimeSignal signal = Sensor(out channel);
                m_Manager.BackUp(signal, channel);
                List<float> meas = new List<float>(), std = new List<float>();
                foreach (WPFDemarcateParam item in rows)
                    (item.BuChangeOrShiZhi == WPFDemarcateParam.ShiZhi ? meas : std).Add(item.fltResult[c] ?? 0);
                Calibration calibration = new Calibration();
                calibration.SetParam(0, 1);
                calibration.CalCalibrationInfo(0, 1, meas.Count, meas.ToArray(), std.ToArray());
                Assert.Equal(nonLinear[c], calibration.m_fltnonLinear, 4);
                m_Manager.SetDemarcateCoief(signal, new[] { calibration.m_fCoefficient[0], calibration.m_fCoefficient[1] });
                results.Add(new CalResult { m_Signal = signal, UserResult = true, UseBCoief = true, fltB = calibration.m_fCoefficient[0], fltK = calibration.m_fCoefficient[1] });
            }
            m_Manager.UseOrNotUseDemarcateResult(results);

            // the channels are given P = 4u - 2 and P = 8u + 8
            List<IMethodCallMessage> modify = m_Hardware.Calls("ModifyParam");
            Assert.Equal(2, modify.Count);
            Assert.Equal(-2f, ((CalibrateParam)modify[0].Args[1]).GetValue(0), 3);
            Assert.Equal(38f, ((CalibrateParam)modify[0].Args[1]).GetValue(10), 3);
            Assert.Equal(8f, ((CalibrateParam)modify[1].Args[1]).GetValue(0), 3);
            Assert.Equal(48f, ((CalibrateParam)modify[1].Args[1]).GetValue(5), 3);
        }

        // Without the offset (B) coefficient the line passes through the origin.
        [Fact]
        public void ResultWithoutOffset_PassesThroughZero()
        {
            HardChannel channel;
            TimeSignal signal = Sensor(out channel);
            m_Manager.BackUp(signal, channel);
            float[] coef = LinearFit();
            m_Manager.SetDemarcateCoief(signal, coef);
            m_Manager.UseOrNotUseDemarcateResult(new List<CalResult> { new CalResult { m_Signal = signal, UserResult = true, UseBCoief = false, fltB = coef[0] } });

            CalibrateParam sent = (CalibrateParam)Assert.Single(m_Hardware.Calls("ModifyParam")).Args[1];
            Assert.Equal(0f, sent.GetValue(0));
            Assert.Equal(54f, sent.GetValue(2.7f), 2);
        }

        // A result not chosen for use, or for a sensor that was never added to the calibration,
        // writes nothing to the hardware.
        [Fact]
        public void UnchosenResultOrSensorNotInTheCalibration_WritesNothing()
        {
            HardChannel channel;
            TimeSignal signal = Sensor(out channel);
            m_Manager.BackUp(signal, channel);
            TimeSignal other = new TimeSignal();

            m_Manager.UseOrNotUseDemarcateResult(new List<CalResult>
            {
                new CalResult { m_Signal = signal, UserResult = false },
                new CalResult { m_Signal = other, UserResult = true },
            });

            Assert.Empty(m_Hardware.Calls("ModifyParam"));
        }

        // Stopping the point readings gives each signal back the calibration its channel had.
        [Fact]
        public void StoppingTheReadings_RestoresTheChannelsCalibration()
        {
            HardChannel channel;
            TimeSignal signal = Sensor(out channel);
            channel.m_CalibrateParam.m_fltCalCoef = new float[] { 1f, 3f };
            m_Manager.BackUp(signal, channel);

            m_Manager.ActionBeforeStartDemarcate(new List<Signal> { signal });
            Assert.Equal(0, SignalCalibrate(signal).m_nCalPower);
            m_Manager.SetOrigionParamToHardChannel(new List<Signal> { signal });

            CalibrateParam restored = SignalCalibrate(signal);
            Assert.Equal(1, restored.m_nCalPower);
            Assert.Equal(7.0, restored.GetValue(2));
        }

        // Channels not yet on multi-point calibration are switched to it (the coefficient-type
        // parameter, value 2); channels already on it are left alone.
        [Fact]
        public void OnlyChannelsNotOnMultiPointCalibration_AreSwitched()
        {
            HardChannel fixedCoef = new HardChannel { m_nChannelID = 1, m_nUseCoiefType = 1 };
            HardChannel multiPoint = new HardChannel { m_nChannelID = 2, m_nUseCoiefType = 2 };

            m_Manager.SetCoiefTypeToCalibrate(new List<HardChannel> { fixedCoef, multiPoint });

            IMethodCallMessage modify = Assert.Single(m_Hardware.Calls("ModifyParam"));
            Assert.Equal(1, ((Channel_Key)modify.Args[0]).m_nChannelID);
            Assert.Equal(ParamShowDefine.SHOW_USECOIEF_TYPE, modify.Args[1]);
            Assert.Equal("2", modify.Args[2]);
        }
    }
}
