extern alias BaseDraw;
extern alias MeterChat;
using System;
using System.Drawing;
using BaseDraw::ViewControl;
using Common;
using Display;
using Xunit;
using static Tests.DigitalChatTests.NewGetDigitalSignalValueTests;

namespace Tests.CommonTests
{
    [Collection("FuntionLib.Funtion")]
    public class ProgramChartStyleTests
    {
        [Fact]
        public void TheProgramsStyleIsTheShippedWhiteStyleAndAMeterPaintsWithIt()
        {
            // no style chosen yet: White, from the shipped ChartStyles.xml
            ChartStyleParamSet set = ProgramChartStyle.Create();
            Assert.Equal(CHART_STYLE.WHITE, set.GetStyleEnum());
            StyleParamter style = set.GetStyle();
            Assert.Equal(Color.White.ToArgb(), style.ClrChartPanel.ToArgb());
            Assert.Equal(Color.Black.ToArgb(), style.ClrTitle.ToArgb());
            Assert.Equal(Color.Silver.ToArgb(), style.ClrGrid.ToArgb());
            Assert.Equal(10f, style.FontTitle.Size);
            Assert.Equal(8f, style.FontXAxis.Size);

            // a gauge of the meter chart (113) as NewMeterChatView.AddController makes it, given the style the host
            // hands the chart (MultiChatManage: main.GetChartStyle().GetStyle())
            Type cellType = typeof(MeterChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.NewMeterChat");
            BaseDrawChat cell = (BaseDrawChat)Activator.CreateInstance(cellType, true);
            ((BaseGetSignalValue)cellType.GetMethod("GetNewGetMeterSignalValue").Invoke(cell, null)).m_SelectSignal = LiveSignal(new float[50]);
            BaseDrawGraph dial = (BaseDrawGraph)cellType.GetMethod("GetNewDrawMeterGraph").Invoke(cell, null);
            dial.SignalName = "AI1-01";
            dial.SignalUnit = "mV";
            dial.IsShowUnit = true;
            dial.GetType().GetMethod("SetMaxCoordValue").Invoke(dial, new object[] { 10.0 });
            dial.GetType().GetMethod("SetMinCoordValue").Invoke(dial, new object[] { -10.0 });
            dial.SetStyle(style);
            dial.GetType().GetMethod("SetAlarmModel").Invoke(dial, new object[] { cell.GetAlarmModel() });
            dial.SetDrawGraphType(270);
            dial.ReCalculate(new Rectangle(0, 0, 300, 300));

            // as NewMeterChatView.DrawAllLine draws each gauge
            using (Bitmap bmp = new Bitmap(300, 300))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(style.ClrChartPanel);
                cell.GetCurrentValue();
                cell.DrawChat(g);
            }
        }
    }
}
