extern alias ShockCoefModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Display;
using ShockCoefModel::ProjectModel;
using Tests.CommonProjectChatTests;
using Xunit;

namespace Tests.ShockCoefModelTests
{
    public class ShockCoefModelTests
    {
        [Fact]
        public void ChartLineWithTwoCursors_ShowsItsShockCoefficientOnThePanel()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                Chat chat = ProjectChart.Create(panel);
                ChockCoefControl view = new ChockCoefControl();
                ProjectChart.JoinAsTheGroupDoes(chat, new ShockCoefAlgorithm { chat = chat }, view);
                ProjectChart.AddSineLine(chat);
                // without the double cursor there is no result
                Assert.Equal(new[] { "--" }, ProjectChart.Shown(view));

                Command type = new Command(OPERATE_ID.OPERATE_CURSORTYPE_CHANGE);
                type.m_wParam = CURSOR_TYPE.CURSOR_TYPE_DOUBLE;
                Assert.True(chat.ReceiveOperateID(type));
                CURSOR cursor = new CURSOR();
                cursor.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                cursor.SetCursorPos(0, 100);
                cursor.SetCursorPos(1, 300);
                Command pos = new Command(OPERATE_ID.OPERATE_CHANGE_CURSORVALUE);
                pos.m_wParam = cursor;
                Assert.True(chat.ReceiveOperateID(pos));
                // peak 5 over the mean of peak and minimum, (5 + 3) / 2
                Assert.Equal(new[] { "1.250" }, ProjectChart.Shown(view));
            }
        }

        [Fact]
        public void ShockCoef_IsPeakOverMeanOfPeakAndMinimum()
        {
            ShockCoefAlgorithm alg = new ShockCoefAlgorithm();
            Assert.Equal(1.5f, alg.GetShockCoef(3, new[] { 2f, -6f, 3f }));
            Assert.Equal(1.5f, alg.GetShockCoef(2, new[] { 2f, -6f, 0f }));
            Assert.Equal(0f, alg.GetShockCoef(2, new[] { 0f, 0f }));
        }
    }
}
