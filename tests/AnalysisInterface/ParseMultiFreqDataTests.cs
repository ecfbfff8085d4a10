using System;
using System.Linq;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class ParseMultiFreqDataTests
    {
        // channel 10 at rate 1 and channel 20 at rate 2: period 2, each cycle holds the records
        // 10, 20, 10; record k of the stream holds the int 100 + k
        static ParseMultiFreqData Parser()
        {
            ParseMultiFreqData parse = new ParseMultiFreqData();
            parse.Init(4, 2, new[] { 10, 20 }, new[] { 1, 2 });
            return parse;
        }

        static byte[] Records(int first, int count)
        {
            return Enumerable.Range(first, count).SelectMany(k => BitConverter.GetBytes(100 + k)).ToArray();
        }

        static int[] Channel(ParseMultiFreqData parse, int id, out long pos)
        {
            int count;
            byte[] data;
            Assert.True(parse.GetChannelData(id, out pos, out count, out data));
            return Enumerable.Range(0, count).Select(i => BitConverter.ToInt32(data, i * 4)).ToArray();
        }

        [Fact]
        public void PickDataResumesAtTheChannelOfTheStartRecordAndStopsAtTheLastRecord()
        {
            ParseMultiFreqData parse = Parser();
            long pos;
            Assert.True(parse.PickData(4, Records(1, 3), 0, 12));
            Assert.Equal(new[] { 101 }, Channel(parse, 20, out pos));
            Assert.Equal(0, pos);
            Assert.Equal(new[] { 102, 103 }, Channel(parse, 10, out pos));
            Assert.Equal(1, pos);
        }

        [Fact]
        public void PickDataSkipsToTheNextRecordAndCarriesTheTailIntoTheNextCall()
        {
            ParseMultiFreqData parse = Parser();
            byte[] stream = Records(0, 6);
            byte[] first = new byte[5 + 13];
            Buffer.BlockCopy(stream, 1, first, 5, 13);
            long pos;
            Assert.True(parse.PickData(1, first, 5, 13));
            Assert.Equal(new[] { 101 }, Channel(parse, 20, out pos));
            Assert.Equal(new[] { 102 }, Channel(parse, 10, out pos));

            byte[] second = new byte[10];
            Buffer.BlockCopy(stream, 14, second, 0, 10);
            Assert.True(parse.PickData(14, second, 0, 10));
            Assert.Equal(new[] { 103, 105 }, Channel(parse, 10, out pos));
            Assert.Equal(2, pos);
            Assert.Equal(new[] { 104 }, Channel(parse, 20, out pos));
            Assert.Equal(1, pos);
        }
    }
}
