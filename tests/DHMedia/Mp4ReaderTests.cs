using System;
using System.IO;
using System.Linq;
using System.Text;
using DHMedia;
using Xunit;

namespace Tests.DHMediaTests
{
    public class Mp4ReaderTests
    {
        static byte[] A(string s) { return Encoding.ASCII.GetBytes(s); }
        static byte[] I(params int[] v) { return v.SelectMany(BitConverter.GetBytes).ToArray(); }
        static byte[] Chunk(string id, params byte[][] parts)
        {
            byte[] body = parts.SelectMany(p => p).ToArray();
            return A(id).Concat(I(body.Length)).Concat(body).ToArray();
        }

        /// <summary>Uncompressed 1x1 AVI at 25 fps.</summary>
        static string WriteAvi(int frames)
        {
            byte[] strh = Chunk("strh", A("vidsDIB "), I(0, 0, 0, 1, 25, 0, frames));
            byte[] strf = Chunk("strf", I(40, 1, 1), new byte[] { 1, 0, 24, 0 }, I(0, 0, 0, 0, 0, 0));
            byte[][] movi = Enumerable.Range(0, frames).Select(k => Chunk("00db", new byte[] { 0, 0, (byte)(10 * k), 0 })).ToArray();
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, Chunk("RIFF", A("AVI "), Chunk("LIST", A("hdrl"), Chunk("LIST", A("strl"), strh, strf)), Chunk("LIST", new[] { A("movi") }.Concat(movi).ToArray())));
            return file;
        }

        [Fact]
        public void GetFrameSeeksByFrameIndex()
        {
            string file = WriteAvi(3);
            using (Mp4Reader reader = new Mp4Reader())
            {
                Assert.Equal(0, reader.Length);
                Assert.Null(reader.GetFrame(0));
                reader.Open(file);
                Assert.Equal(3, reader.Length);
                Assert.Equal(0.12, reader.TimeLength, 9);
                Assert.NotNull(reader.GetFrame(2));
                Assert.Null(reader.GetFrame(3));
            }
            File.Delete(file);
        }
    }
}
