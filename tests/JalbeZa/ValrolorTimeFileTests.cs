extern alias JalbeZa;
using System;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using Xunit;
using IValrolorFile = JalbeZa::MilaRix.IValrolorFile;
using TimeValue = JalbeZa::MilaRix.TimeValue;

namespace Tests.JalbeZaTests
{
    /// <summary>
    /// The Valrolor module (124) writes a time file beside each data file (64-byte head, then one
    /// DateTime.ToBinary per point, each segment's points stepped by its sample rate); the analysis side
    /// reads it back point by point with Algorithm.ValrolorTimeFileOperator.
    /// </summary>
    public class ValrolorTimeFileTests
    {
        [Fact]
        public void TimeFileWrittenByModuleIsReadBackPointByPoint()
        {
            string path = Path.Combine(Path.GetTempPath(), "jalbeza_" + Guid.NewGuid().ToString("N") + IValrolorFile.TimeFileSuffix);
            DateTime start1 = new DateTime(2024, 3, 1, 8, 0, 0, DateTimeKind.Utc);
            DateTime start2 = new DateTime(2024, 3, 1, 9, 30, 0, DateTimeKind.Utc);
            // points 0..3 at 2 Hz from start1, points 4..5 at 10 Hz from start2
            List<TimeValue> lstTimeValue = new List<TimeValue>
            {
                new TimeValue(0, start1, 2f),
                new TimeValue(4, start2, 10f),
            };
            FileStream fs = IValrolorFile.CreateTimeFile(path);
            IValrolorFile.WriteAreaTimeData(0, 5, fs, lstTimeValue);
            IValrolorFile.DisposeFileStream(fs);

            ValrolorTimeFileOperator reader = new ValrolorTimeFileOperator();
            try
            {
                Assert.True(reader.OpenTime(path, 0));
                DateTime time;
                Assert.True(reader.GetAbTime(3, 0, out time));
                Assert.Equal(start1.AddSeconds(1.5).ToLocalTime(), time);
                Assert.True(reader.GetAbTime(5, 0, out time));
                Assert.Equal(start2.AddSeconds(0.1).ToLocalTime(), time);
            }
            finally
            {
                reader.CloseFile();
                File.Delete(path);
            }
        }
    }
}
