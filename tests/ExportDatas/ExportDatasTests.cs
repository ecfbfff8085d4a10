using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Algorithm;
using ExportDatas.Source.PickData;
using Xunit;

namespace Tests.ExportDatasTests
{
    /// <summary>
    /// The exporters and savers of ExportDatas hold the chart control (a WPF UserControl) in their fields and
    /// do not load under Mono; the data reading (PickData, TimeReadData) and the UFF 58 writer under them are
    /// reached directly, the internal writer by reflection.
    /// </summary>
    public class ExportDatasTests
    {
        static readonly Assembly Asm = typeof(ExportDatas.Export).Assembly;

        static object New(string type)
        {
            return Activator.CreateInstance(Asm.GetType("ExportDatas." + type), true);
        }

        static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        // a live time channel whose buffer holds the given samples
        static Signal TimeSignal(float sampleFreq, params float[] samples)
        {
            Signal signal = new Signal();
            DataBuffer buffer = new DataBuffer(DataBuffer.TIME_SERIAL_DATA);
            buffer.SetSerialBufferSize(64);
            buffer.Reset();
            signal.SetDataBuffer(buffer);
            signal.GetAttri().m_IsRealTime = true;
            signal.SetSampleFreq(sampleFreq);
            buffer.AddSerialData(0, 0, samples.Length, samples);
            return signal;
        }

        [Fact]
        public void SignalPickedWithAveragesAndWrittenAsUff58Record_ReadsBack()
        {
            Signal signal = TimeSignal(100f, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21);
            PickData pick = new PickData(new ExportParam());
            pick.SetSignal(signal);
            pick.m_StartPos = 0;
            pick.m_Datacount = 21;
            long pos = 0;
            double[] y, x;
            Assert.Equal(7, pick.Pick(3, true, ref pos, out y, out x));
            Assert.Equal(new[] { 2.0, 5, 8, 11, 14, 17, 20 }, y);

            string file = Path.Combine(Path.GetTempPath(), "ExportDatas_" + Guid.NewGuid().ToString("N") + ".uff");
            try
            {
                object uff = New("UFF58");
                Call(uff, "init");
                Call(uff, "SetFileName", file, false);
                Call(uff, "SetFunctionType", 1);
                Call(uff, "SetDataType", 4);
                Call(uff, "SetDataCount", y.Length);
                Call(uff, "SetDataInfo", 1, 0.03f, 0.0, 0f);
                Call(uff, "SetResNodeInfo", 1, 0, "CH1");
                Assert.True((bool)Call(uff, "WriteData", y.Length, y, false));
                Assert.True((bool)Call(uff, "WriteData", 1, new double[] { 42 }, true));

                string[] lines = File.ReadAllLines(file);
                Assert.Equal(2, lines.Count(l => l == "    58"));
                Assert.Equal("    -1", lines.Last());
                // record 1: line 8 holds data type, count and spacing; after four axis lines come six values to a line
                Assert.Equal(new[] { "4", "7", "1" }, lines[8].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Take(3).ToArray());
                double[] read = lines.Skip(13).Take(2).SelectMany(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    .Select(v => double.Parse(v, CultureInfo.CurrentCulture)).ToArray();
                Assert.Equal(y, read);
                Assert.Equal("    -1", lines[15]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PickWithoutAverage_KeepsFirstOfEachGroup_AndLeavesTheTailForTheNextCall()
        {
            Signal signal = TimeSignal(10f, 5, 6, 7, 8, 9, 10, 11);
            PickData pick = new PickData(new ExportParam());
            pick.SetSignal(signal);
            pick.m_Datacount = 7;
            long pos = 0;
            double[] y, x;
            Assert.Equal(2, pick.Pick(3, false, ref pos, out y, out x));
            Assert.Equal(new[] { 5.0, 8.0 }, y);
            Assert.Equal(6, pos);
        }

        [Fact]
        public void TextHeader_WritesRateAndOneColumnPerSignal_WhenAllSignalsShareOneFile()
        {
            object save = New("TextCombineSave");
            Type t = save.GetType();
            BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            Signal a = TimeSignal(50f, 1, 2);
            Signal b = TimeSignal(50f, 3, 4);
            a.GetAttri().SetSignalName("A");
            b.GetAttri().SetSignalName("B");
            ExportParam param = new ExportParam { IsSaveSampleFreq = true, IsSaveChannelNumber = true, IsSaveInOneFile = true, IsSaveTime = false };
            t.GetField("m_ExportParam", f).SetValue(save, param);
            t.GetField("m_Signals", f).SetValue(save, new System.Collections.Generic.List<Signal> { a, b });
            string file = Path.Combine(Path.GetTempPath(), "ExportDatas_" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                object[] args = { file, a, 0, false, null };
                StreamWriter sw = (StreamWriter)t.GetMethod("BuildTextHeader", f).Invoke(save, args);
                sw.Close();
                string[] lines = File.ReadAllLines(file);
                Assert.EndsWith("50Hz", lines[0]);
                Assert.Equal(2, lines[1].Split('\t').Count(c => c.Length > 0));
                Assert.Contains("A", lines[1]);
                Assert.Contains("B", lines[1]);
                // one statistics slot per signal is reserved when all signals share the file
                Assert.Equal(2, ((Array)args[4]).Length);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TextHeader_PutsTheMarkLabelOnTheChannelRow_UnderTheRateLine()
        {
            object save = New("TextSplitSave");
            Type t = save.GetType();
            BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            Signal a = TimeSignal(50f, 1, 2);
            a.GetAttri().SetSignalName("A");
            ExportParam param = new ExportParam { IsSaveSampleFreq = true, IsSaveChannelNumber = true, IsSaveTime = false, m_IsSaveMark = true };
            t.GetField("m_ExportParam", f).SetValue(save, param);
            t.GetField("m_Signals", f).SetValue(save, new System.Collections.Generic.List<Signal> { a });
            string file = Path.Combine(Path.GetTempPath(), "ExportDatas_" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                object[] args = { file, a, 0, false, null };
                StreamWriter sw = (StreamWriter)t.GetMethod("BuildTextHeader", f).Invoke(save, args);
                sw.Close();
                string[] lines = File.ReadAllLines(file);
                // the rate line stands alone, and the channel row starts with the mark column the data rows have
                Assert.EndsWith("50Hz", lines[0]);
                Assert.DoesNotContain("\t", lines[0]);
                string[] cells = lines[1].Split('\t');
                Assert.Equal(ObdeVio.MultiLanguage.GetText(1916), cells[0]);
                Assert.StartsWith("A", cells[1]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TextStatistics_OfAFallingBlock_PlaceTheMaximumAtItsFirstSample()
        {
            // the text export's progress window does not load under Mono, so the block read from the
            // range 0.2 s to 0.6 s of a falling channel goes straight into the statistics it feeds
            object save = New("TextSplitSave");
            Type t = save.GetType();
            BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            t.GetField("m_ExportParam", f).SetValue(save, new ExportParam { IsSaveMaxValue = true, IsSaveMinValue = true });
            ExportDatas.StatPosition stat = new ExportDatas.StatPosition();
            object[] args = { new double[] { 7, 6, 5, 4, 3 }, new double[] { 0.2, 0.3, 0.4, 0.5, 0.6 }, stat, null };
            t.GetMethod("SetMaxMin", f).Invoke(save, args);
            stat = (ExportDatas.StatPosition)args[2];
            Assert.Equal(7, stat.MaxValue.Y);
            Assert.Equal(0.2, stat.MaxValue.X);
            Assert.Equal(0.6, stat.MinValue.X);
        }

        [Fact]
        public void UffRecordWrittenInBlocks_KeepsDecimalPoints_UnderACommaCulture()
        {
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            string file = Path.Combine(Path.GetTempPath(), "ExportDatas_" + Guid.NewGuid().ToString("N") + ".uff");
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                object uff = New("UFF58");
                Call(uff, "init");
                Call(uff, "SetFileName", file, false);
                Call(uff, "SetFunctionType", 1);
                Call(uff, "SetDataType", 4);
                Call(uff, "SetDataCount", 3);
                Call(uff, "SetDataInfo", 1, 0.5f, 0.0, 0f);
                Call(uff, "SetResNodeInfo", 1, 0, "CH1");
                Call(uff, "WriteDataHeader", false);
                Call(uff, "WriteData", new double[] { 1.5, -2.25, 3 });
                Call(uff, "CloseStreamWriter");

                string[] lines = File.ReadAllLines(file);
                // line 8 holds the spacing, and the values follow the four axis lines
                Assert.Equal(0.5, double.Parse(lines[8].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[4], CultureInfo.InvariantCulture));
                Assert.Equal(new[] { 1.5, -2.25, 3 }, lines[13].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }
    }
}
