using System.Collections.Generic;
using System.IO;
using Algorithm;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class AudioAlgorithmTests
    {
        [Fact]
        public void EachFileIndexGetsItsOwnRecordingListedByTheSignal()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            AudioAlgorithm alg = new AudioAlgorithm();
            alg.SetDir(dir);
            alg.SaveAudioData(1, 0, new byte[] { 1, 2, 3 }, 2);
            alg.SaveAudioData(2, 3000, new byte[] { 4, 5 }, 2);
            alg.SaveAudioData(1, 10, new byte[] { 6 }, 1);
            alg.CloseFile();

            object paths, starts, indexes;
            Assert.True(alg.GetFileParam("FilePaths", out paths));
            Assert.True(alg.GetFileParam("StartTimes", out starts));
            Assert.True(alg.GetFileParam("FileIndexs", out indexes));
            List<string> lstPath = (List<string>)paths;
            Assert.Equal(new byte[] { 1, 2, 6 }, File.ReadAllBytes(lstPath[0]));
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(lstPath[1]));
            // 开始时间为数据位置按采样频率(没有信号时为1000Hz)换算的秒数
            Assert.Equal(new List<double> { 0, 3 }, (List<double>)starts);
            Assert.Equal(new List<int> { 1, 2 }, (List<int>)indexes);
            Directory.Delete(Path.GetDirectoryName(lstPath[0]), true);
        }

        [Fact]
        public void TheSignalRenamesARecordingByItsFileIndex()
        {
            AudioAlgorithm alg = new AudioAlgorithm();
            alg.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            alg.SaveAudioData(5, 0, new byte[0], 0);
            alg.CloseFile();
            Signal signal = alg.CreateSignal(SIGNAL_TYPE.SIGNAL_TYPE_AUDIO);
            Assert.True(signal.SetParamValue("DefaultNames", new Dictionary<string, int> { { "engine", 5 } }));
            object names;
            Assert.True(signal.GetParamValue("DefaultNames", null, out names));
            Assert.Equal(new List<string> { "engine" }, (List<string>)names);
            object paths;
            alg.GetFileParam("FilePaths", out paths);
            Directory.Delete(Path.GetDirectoryName(((List<string>)paths)[0]), true);
        }
    }
}
