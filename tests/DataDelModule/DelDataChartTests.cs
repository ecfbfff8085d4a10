extern alias DataDelModule;
using System.Collections.Generic;
using Algorithm;
using Display;
using Xunit;
using DelDataChart = DataDelModule::MilaRix.DelDataChart;

namespace Tests.DataDelModuleTests
{
    /// <summary>
    /// The data-delete module's chart (052, Windows Forms): the recorded signal picked in the run tree is drawn
    /// with the selection cursors, and the marked range becomes the run and the times that the view
    /// (DelDataView.DeleteData, WPF) hands to IProject.DeleteRunOwnData.
    /// </summary>
    public class DelDataChartTests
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

        // a recorded channel of run R1 sampled at 100 Hz, picked in the tree
        static DelDataChart PickRecorded(out SignalInfo info)
        {
            Signal signal = Tests.DisplayFacadeTests.DisplayFacadeTests.TimeSignal();
            signal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            signal.SetSerialNumber("ch1");
            Signals signals = new Signals();
            signals.All.Add(signal);

            DelDataChart chart = new DelDataChart();
            chart.SetParam(signals);
            info = new SignalInfo(signal);
            info.RunSerialNumber = "R1";
            chart.ChangeSelectLine(info);
            return chart;
        }

        static void MarkRange(DelDataChart chart, double screenStart, long cursor0, long cursor1)
        {
            BaseLineController line = ((BaseChat)chart.GetChat()).GetAllLineController()[0];
            line.GetOriginDataCondition().m_Position.ScreenStartTime = screenStart;
            line.GetCursor().SetCursorPos(0, cursor0);
            line.GetCursor().SetCursorPos(1, cursor1);
        }

        [Fact]
        public void TheMarkedRangeOfThePickedSignalBecomesTheRunAndTimesToDelete()
        {
            SignalInfo info;
            using (DelDataChart chart = PickRecorded(out info))
            {
                CURSOR cursor = ((BaseChat)chart.GetChat()).GetAllLineController()[0].GetCursor();
                Assert.Equal(CURSOR_TYPE.CURSOR_TYPE_DOUBLE, cursor.GetCursorType());

                // screen from 10 s; cursors at points 200 and 250 at 100 points per second
                MarkRange(chart, 10, 200, 250);
                double start, end;
                Assert.True(chart.GetStartEndTime(out start, out end));
                Assert.Equal(12.0, start, 6);
                Assert.Equal(12.5, end, 6);
                Assert.Equal("R1", chart.GetRunSerial());
                Assert.Equal("ch1", chart.GetSignal().GetSerialNumber());
            }
        }

        [Fact]
        public void CursorsInReverseOrderStillGiveTheRangeFromTheLeftOne()
        {
            SignalInfo info;
            using (DelDataChart chart = PickRecorded(out info))
            {
                MarkRange(chart, 0, 300, 100);
                double start, end;
                Assert.True(chart.GetStartEndTime(out start, out end));
                Assert.Equal(1.0, start, 6);
                Assert.Equal(3.0, end, 6);
            }
        }

        [Fact]
        public void PickingTheDrawnSignalAgainRemovesItAndLeavesNothingToDelete()
        {
            SignalInfo info;
            using (DelDataChart chart = PickRecorded(out info))
            {
                chart.ChangeSelectLine(info);

                Assert.Empty(((BaseChat)chart.GetChat()).GetAllLineController());
                Assert.Null(chart.GetSelectSignalInfo());
                Assert.Null(chart.GetSignal());
                Assert.Equal("", chart.GetRunSerial());
                double start, end;
                Assert.False(chart.GetStartEndTime(out start, out end));
                Assert.Equal(0.0, start);
                Assert.Equal(0.0, end);
            }
        }
    }
}
