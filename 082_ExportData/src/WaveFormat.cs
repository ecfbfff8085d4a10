namespace ExportData
{
    /// <summary>
    /// WAV文件fmt块的内容(PCM)
    /// </summary>
    public class WaveFormat
    {
        /// <summary>
        /// 格式标记，1为PCM
        /// </summary>
        public short WFormatTag = 1;
        public short Channels;
        public int SamplesPerSecond;
        public int AverageBytesPerSecond;
        public short BlockAlign;
        public short BitsPerSample;
    }
}
