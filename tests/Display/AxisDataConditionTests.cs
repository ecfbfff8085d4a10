using System;
using System.IO;
using System.Linq;
using Algorithm;
using Display;
using Lines = Tests.DisplayFacadeTests.DisplayFacadeTests;
using Xunit;

namespace Tests.DisplayTests
{
    public class AxisDataConditionTests
    {
        [Fact]
        public void WordDataWindowStartingBeforeTheStoredSamplesReadsOnlyTheWindowsPart()
        {
            // a report data file: 50 samples (0..49) stored from position 100, as LayOutDataForWord loads it
            string path = Path.GetTempFileName();
            try
            {
                float[] samples = Enumerable.Range(0, 50).Select(i => (float)i).ToArray();
                byte[] bytes = new byte[samples.Length * 4];
                Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
                File.WriteAllBytes(path, bytes);

                AxisDataCondition axis = new AxisDataCondition();
                axis.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
                axis.m_fltSampleFreq = 100;
                WordSaveInfo info = new WordSaveInfo { m_nDataType = (int)LINE_DATA_TYPE.LINETYPEW, m_nDataStartPos = 100, m_nDataCount = 50 };
                using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
                    axis.LoadAxisData(file, info, path);

                // the window 90..109 holds the stored samples 100..109 only
                float[] y = null, x = null;
                long offset;
                long count = axis.WordReadDataFromFile(90, 20, ref y, ref x, out offset);
                Assert.Equal(10, offset);
                Assert.Equal(10, count);
                Assert.Equal(samples.Take(10), y);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void NotesAddedInOrderKeepTheSameOrderInTheSignal()
        {
            Signal signal = Lines.TimeSignal();
            AxisDataCondition axis = new AxisDataCondition();
            axis.InitParam(signal, null);

            foreach (long pos in new long[] { 10, 20, 30 })
                axis.AddNote(new NoteMark { m_NoteType = NOTE_TYPE.NOTE_POS, m_NotePos = pos });

            Assert.Equal(new long[] { 10, 20, 30 }, axis.GetNoteList().Select(n => n.m_NotePos));
            Assert.Equal(new long[] { 10, 20, 30 }, signal.GetNoteMark().Select(n => n.m_NotePos));
        }
    }
}
