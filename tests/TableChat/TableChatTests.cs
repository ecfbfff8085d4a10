extern alias TableChat;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using Algorithm;
using Display;
using Xunit;
using TC = TableChat::ViewControl;

namespace Tests.TableChatTests
{
    public class TableChatTests
    {
        // a live time channel whose buffer holds the given samples
        static Signal TimeSignal(string name, float sampleFreq, params float[] samples)
        {
            Signal signal = new Signal();
            DataBuffer buffer = new DataBuffer(DataBuffer.TIME_SERIAL_DATA);
            buffer.SetSerialBufferSize(64);
            buffer.Reset();
            signal.SetDataBuffer(buffer);
            signal.GetAttri().m_IsRealTime = true;
            signal.GetAttri().SetSignalName(name);
            signal.SetSampleFreq(sampleFreq);
            if (samples.Length > 0)
            {
                buffer.AddSerialData(0, 0, samples.Length, samples);
            }
            return signal;
        }

        // a live statistic channel of the given signal type
        static Signal StatSignal(string name, int signalType)
        {
            Signal signal = new Signal();
            DataBuffer buffer = new DataBuffer(DataBuffer.STAT_DATA);
            buffer.SetStatBufferSize(16);
            signal.SetDataBuffer(buffer);
            signal.GetAttri().m_IsRealTime = true;
            signal.GetAttri().SetSignalName(name);
            signal.SetSignalType(signalType);
            return signal;
        }

        static List<string> Cells(TC.TableRow row)
        {
            return row.m_lstCell.Select(c => c.m_Content).ToList();
        }

        static int ShownSignalCount(TC.TableChat chat)
        {
            QueryCommand q = new QueryCommand(0);
            chat.Query(q);
            return ((List<SignalInfo>)q.m_wParam).Count;
        }

        [Fact]
        public void BodeSignalAdded_TableShowsAmplitudeAndPhaseOfTheChosenOrder()
        {
            // the latest order spectrum: (re, im) pairs for orders 0, 1, 2
            Signal bode = StatSignal("Bode1", 40);
            bode.GetDataBuffer().AddStatData(0, 0, 0f, 0.5, new float[] { 1, 0, 0, 0, 3, -4 });

            TC.TableChat chat = new TC.TableChat(false);
            chat.SetOrder(2);
            Assert.True(chat.ReceiveOperateID(new Command(3, 0, bode, "run1")));

            List<TC.TableRow> rows = chat.GetContent();
            Assert.Equal(TC.ModelType.Bode, chat.GetModelType());
            Assert.Equal(2, rows.Count);
            // order 2 is (3, -4): amplitude 5, phase atan2(4, 3) = 53.13 degrees
            Assert.Equal(new List<string> { "Bode1", "5", "53.13" }, Cells(rows[1]));
        }

        [Fact]
        public void SerialModel_ShowsTheLastRowsOfTheBufferNewestFirst()
        {
            Signal signal = TimeSignal("AI1-01", 10, 1.5f, 2.5f, 3.5f, 4.5f, 5.5f);

            // relative time, three rows; at 10 Hz X is shown with two decimals
            TC.SerialModel model = new TC.SerialModel(signal, "run1", 3, null, true, false, 3, false, false);
            model.RefreshTableData();

            Assert.Equal(TC.ModelType.SerialData, model.GetModelType());
            Assert.Equal(new List<string> { "0.40", "0.30", "0.20" }, model.GetXData());
            Assert.Equal(new List<string> { "5.500", "4.500", "3.500" }, model.GetYData());
        }

        [Fact]
        public void UnbalancedChannel_ShowsTheNoBalanceTextInPlaceOfItsValues()
        {
            Signal signal = TimeSignal("AI1-01", 10, 1f, 2f);
            signal.SetSignalType(1);

            TC.TimeSerialModel model = new TC.TimeSerialModel(signal, "run1", 1, null, true, false, 5, false, false, false);
            model.RefreshTableData();
            string noBalance = ObdeVio.MultiLanguage.GetText(7336);
            Assert.Equal(new List<string> { noBalance, noBalance }, model.GetYData());

            model.SetBalance(true);
            model.RefreshTableData();
            Assert.Equal(new List<string> { "2.0", "1.0" }, model.GetYData());
        }

        [Fact]
        public void StatModel_KeepsOnlyItsRowCountOfTheLatestStatistics()
        {
            Signal signal = StatSignal("RMS", 50);
            for (int i = 0; i < 4; i++)
            {
                signal.GetDataBuffer().AddStatData(0, i, 10f * (i + 1), 0.5 * (i + 1));
            }

            TC.StatModel model = new TC.StatModel(signal, "run1", 1, null, true, false, 2);
            model.RefreshTableData();

            Assert.Equal(TC.ModelType.CommonStat, model.GetModelType());
            Assert.Equal(new List<string> { "30.0", "40.0" }, model.GetYData());
        }

        [Fact]
        public void SavedFractionalFontSize_LoadsIntoAReportTable()
        {
            TC.TableChat chat = new TC.TableChat(false);
            chat.SetStyleParam(new StyleParamter { FontInfoTitle = new Font("Arial", 10.5f), ClrChartPanel = Color.White });
            using (Bitmap bmp = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                chat.DrawAllLine(g);
            }
            XmlDocument doc = new XmlDocument();
            XmlElement saved = doc.CreateElement("Chat");
            chat.SaveLayOut(saved, null);

            TC.TableChat report = new TC.TableChat(true);
            report.LoadLayOut(saved);
            XmlElement again = doc.CreateElement("Chat");
            report.SaveLayOut(again, null);
            Assert.Equal(10.5f, float.Parse(again.SelectSingleNode("DrawParam/ContentFontSize").InnerText));
        }

        [Fact]
        public void TimeChannelOfAnotherSampleRate_ClearsTheTableBeforeJoining()
        {
            TC.TableChat chat = new TC.TableChat(false);
            chat.ReceiveOperateID(new Command(3, 0, TimeSignal("A", 10), "run1"));
            chat.ReceiveOperateID(new Command(3, 0, TimeSignal("B", 10), "run1"));
            Assert.Equal(2, ShownSignalCount(chat));

            chat.ReceiveOperateID(new Command(3, 0, TimeSignal("C", 20), "run1"));
            Assert.Equal(1, ShownSignalCount(chat));
            Assert.Equal(TC.ModelType.SerialData, chat.GetModelType());
        }

        [Fact]
        public void StatisticsShareTheTableOnlyWithinTheirTypeGroup()
        {
            TC.TableChat chat = new TC.TableChat(false);
            // 165 and 167 are in the first group; 167 is shown as a shake feeling
            chat.ReceiveOperateID(new Command(3, 0, StatSignal("S1", 165), "run1"));
            chat.ReceiveOperateID(new Command(3, 0, StatSignal("S2", 167), "run1"));
            Assert.Equal(2, ShownSignalCount(chat));

            // command 507 adds a group in which 50 and 60 may be shown together
            chat.ReceiveOperateID(new Command(507, 0, new List<int> { 50, 60 }));
            chat.ReceiveOperateID(new Command(3, 0, StatSignal("S3", 50), "run1"));
            Assert.Equal(1, ShownSignalCount(chat));
            Assert.Equal(TC.ModelType.CommonStat, chat.GetModelType());

            chat.ReceiveOperateID(new Command(3, 0, StatSignal("S4", 60), "run1"));
            Assert.Equal(2, ShownSignalCount(chat));
        }
    }
}
