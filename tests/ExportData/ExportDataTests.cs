using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Algorithm;
using Xunit;

namespace Tests.ExportDataTests
{
    /// <summary>
    /// The export classes derive from DataExport, whose progress window is WPF and cannot load
    /// under Mono, so the part's internal calculators are reached by reflection.
    /// </summary>
    public class ExportDataTests
    {
        static readonly Assembly Asm = typeof(ExportData.Export).Assembly;

        static object New(string type, params object[] args)
        {
            return Activator.CreateInstance(Asm.GetType("ExportData." + type), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args, null);
        }

        static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method).Invoke(o, args);
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name).GetValue(o);
        }

        [Fact]
        public void Choudian_KeepsLastPointOfEachBlockWithBlockMean_AcrossCalls()
        {
            object cd = New("Choudian");
            Call(cd, "SetChoudianCount", 3, true);
            Assert.Equal(2, Call(cd, "Deal", 7, new double[] { 1, 2, 3, 4, 5, 6, 7 }, new double[] { .1, .2, .3, .4, .5, .6, .7 }));
            Assert.Equal(new[] { .3, .6 }, new[] { Field<double[]>(cd, "m_XDesData")[0], Field<double[]>(cd, "m_XDesData")[1] });
            Assert.Equal(6.0, Field<double[]>(cd, "m_YDesData")[1]);
            Assert.Equal(new[] { 2.0, 5.0 }, new[] { Field<double[]>(cd, "m_AverageDesData")[0], Field<double[]>(cd, "m_AverageDesData")[1] });

            // the seventh point starts a block that the next call completes
            Assert.Equal(1, Call(cd, "Deal", 2, new double[] { 8, 9 }, new double[] { .8, .9 }));
            Assert.Equal(9.0, Field<double[]>(cd, "m_YDesData")[0]);
            Assert.Equal(8.0, Field<double[]>(cd, "m_AverageDesData")[0]);
        }

        [Fact]
        public void SignalExportInfo_ListsPeaksAndValleys_IncludingAChunkBorder()
        {
            ExportParam p = new ExportParam { IsSavePeakList = true, IsSaveValleyList = true };
            object info = New("SignalExportInfo", new Signal(), p);
            Call(info, "CalData", new double[] { 0, 1, 2, 3 }, new double[] { 1, 3, 2, 0 }, 4L);
            // the second chunk's first sample (5) is tested against the first chunk's last (0),
            // and that last sample against the second chunk's first
            Call(info, "CalData", new double[] { 4, 5, 6 }, new double[] { 5, 4, 6 }, 3L);

            IList peaks = Field<IList>(info, "m_lstPeakList");
            IList valleys = Field<IList>(info, "m_lstValleyList");
            Assert.Equal(new[] { 1.0, 4.0 }, new[] { Field<double>(peaks[0], "pos"), Field<double>(peaks[1], "pos") });
            Assert.Equal(2, valleys.Count);
            Assert.Equal(new[] { 3.0, 5.0 }, new[] { Field<double>(valleys[0], "pos"), Field<double>(valleys[1], "pos") });
        }

        [Fact]
        public void Uff58Record_WritesItsNumbersWithAPoint_UnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            string file = Path.Combine(Path.GetTempPath(), "ExportData_" + Guid.NewGuid().ToString("N") + ".uff");
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // the calls UFFExport makes: header, one block of values, end of record
                object uff = New("UFF58");
                Call(uff, "init");
                Call(uff, "SetFileName", file, false);
                Call(uff, "SetFunctionType", 1);
                Call(uff, "SetDataType", 4);
                Call(uff, "SetDataCount", 2);
                Call(uff, "SetDataInfo", 1, 0.5f, 0.25, 0f);
                Call(uff, "SetResNodeInfo", 1, 0, "CH1");
                Call(uff, "WriteDataHeader", false);
                uff.GetType().GetMethod("WriteData", new[] { typeof(double[]) }).Invoke(uff, new object[] { new double[] { 1.5, -2.25 } });
                Call(uff, "CloseStreamWriter");

                string[] lines = File.ReadAllLines(file);
                char[] space = { ' ' };
                // line 8 holds data type, count and spacing, then the abscissa minimum, increment and z value
                Assert.Equal(new[] { "2.50000E-001", "5.00000E-001", "0.00000E+000" }, lines[8].Split(space, StringSplitOptions.RemoveEmptyEntries).Skip(3).ToArray());
                Assert.Equal(new[] { "1.5000E+000", "-2.2500E+000" }, lines[13].Split(space, StringSplitOptions.RemoveEmptyEntries));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }
    }
}
