extern alias LatAndLongitutdeChat;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Algorithm;
using Display;
using Xunit;
using TrackControl = LatAndLongitutdeChat::ViewControl.LatAndLongitutdeControl;

namespace Tests.LatAndLongitutdeChatTests
{
    /// <summary>
    /// The track chart draws one XY curve from the three GPS signals picked on it: longitude on X,
    /// latitude on Y and the heading as the curve's associated signal, whatever order they are picked in.
    /// Its BaseControl constructor makes a WPF object Mono cannot load, so the control is taken without
    /// it and given what ChatPlugIn hands it (the XY chart and its signal list) and the host's lookup.
    /// </summary>
    public class TrackPairingTests
    {
        /// <summary>The host's signal lookup (MainControl, a WPF host): the signals by serial number.</summary>
        class Signals : IFindSignal
        {
            public readonly List<Signal> All = new List<Signal>();
            public Signal FindSignal(string runSerialNumber, int signalType, string signalSerialNumber)
            {
                return All.Find(s => s.GetSerialNumber() == signalSerialNumber);
            }
            public void FindTermSignal(string runSerialNumber, List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal = true, bool isFindInside = false)
            {
            }
        }

        static void Set(object o, string field, object value)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(o, value); return; }
            }
            throw new MissingFieldException(field);
        }

        [Fact]
        public void LatitudeHeadingAndLongitude_MakeOneCurveOfLatitudeOverLongitude()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                XYChat chat = (XYChat)new DisplayFacade().CreateXYChat(panel.Handle, new Rectangle(0, 0, 300, 200));
                chat.m_Parent = panel;
                TrackControl ctl = (TrackControl)FormatterServices.GetUninitializedObject(typeof(TrackControl));
                Signals signals = new Signals();
                Set(ctl, "m_Chat", chat);
                Set(ctl, "m_SignalQuery", signals);
                ctl.SetSignalInfos(chat.GetListSignalInfo());
                ctl.m_nDataCount = 65536 * 2;

                foreach (string[] s in new[] { new[] { "lat", "纬度" }, new[] { "head", "艏向角" }, new[] { "lon", "经度" } })
                {
                    Signal signal = new Signal();
                    signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
                    signal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
                    signal.SetSampleFreq(10f);
                    signal.SetSerialNumber(s[0]);
                    signal.SetSignalDetail(s[1]);
                    signals.All.Add(signal);
                }
                ctl.GetSelectSignal();
                foreach (Signal signal in signals.All)
                {
                    // a pick as the host makes it (ViewUtil): the change, then the selection read back
                    ctl.ChangeSelectLine(new SignalInfo(signal) { RunSerialNumber = "run" });
                    ctl.GetSelectSignal();
                }

                var lines = ((BaseChat)chat).GetAllLineController();
                Assert.Single(lines);
                var origin = lines[0].GetOriginDataCondition();
                Assert.Equal("lon", origin.m_XAxisDataCondition.m_strSerialNumber);
                Assert.Equal("lat", origin.m_YAxisDataCondition.m_strSerialNumber);
                // a monitoring chart shows its 131072 points: at 10 Hz, 13107.2 s
                Assert.Equal(131072, origin.m_Position.ScreenDataCount);
                Assert.Equal(13107.2, origin.m_Position.ScreenTime, 3);
            }
        }
    }
}
