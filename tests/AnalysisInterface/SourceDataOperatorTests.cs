using System;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class SourceDataOperatorTests
    {
        [Fact]
        public void StatDataWrittenToTheFileReadsBackWithIndexPositions()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            SourceDataOperator op = new SourceDataOperator();
            op.SetParam(new CDataCollect(), sizeof(float), 1, 100f);
            Assert.True(op.OpenFile(path, true));
            op.SaveStatData(0, 3, new[] { 1.5f, 2.5f, 3.5f });
            op.SaveStatData(3, 1, new[] { 4.5f });

            float[] y, x;
            List<float[]> z;
            Assert.Equal(2, op.ReadStatDataFromFile(0, 2, 5, out y, out x, out z));
            Assert.Equal(new[] { 3.5f, 4.5f }, y);
            Assert.Equal(new[] { 2f, 3f }, x);
            Assert.Empty(z);
            Assert.Equal(path, op.FilePath());
            op.CloseFile();
            File.Delete(path);
        }

        [Fact]
        public void JumpDataSavedToTheFileReadsBack()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            SourceDataOperator op = new SourceDataOperator();
            op.SetParam(new CDataCollect(), sizeof(float), 1, 100f);
            Assert.True(op.OpenFile(path, true));
            op.SaveJumpData(new[]
            {
                new JUMPDATA { nIndex = 0, fltMax = 2f, fltMin = -1f },
                new JUMPDATA { nIndex = 1, fltMax = 3f, fltMin = 0.5f }
            });

            byte[] data;
            Assert.Equal(2, op.ReadJumpData(0, 0, 2, out data));
            float[] values = new float[4];
            Buffer.BlockCopy(data, 0, values, 0, 16);
            Assert.Equal(new[] { 2f, -1f, 3f, 0.5f }, values);
            op.CloseFile();
            File.Delete(path);
        }
    }
}
