using System;
using System.IO;
using Algorithm;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class OutStatAlgorithmTests
    {
        // 文件由组打开和关闭，这里由测试代替组
        static OutStatAlgorithm Open(CDataCollect collect, string path, int nRecords, out SourceDataOperator op)
        {
            op = new SourceDataOperator();
            op.SetParam(collect, sizeof(float), 1, 1f);
            Assert.True(op.OpenFile(path, true));
            for (int i = 0; i < nRecords; i++)
            {
                Assert.True(op.SaveStaticData(0, i, BitConverter.GetBytes((float)i), 0, sizeof(float)));
            }
            OutStatAlgorithm alg = new OutStatAlgorithm();
            alg.SetCollect(collect, null);
            alg.SetDataOperator(op);
            alg.InitSetDataPos(new StaticPosProcess());
            return alg;
        }

        static void ReadBack(string path, CDataCollect collect, out long[] pos, out float[] values)
        {
            SourceDataOperator op = new SourceDataOperator();
            op.SetParam(collect, sizeof(float), 1, 1f);
            Assert.True(op.OpenFile(path, false));
            byte[] data;
            int n = op.ReadStaticData(0, 0, 100, out data);
            pos = new long[n];
            values = new float[n];
            for (int i = 0; i < n; i++)
            {
                pos[i] = BitConverter.ToInt32(data, i * 12 + 4);
                values[i] = BitConverter.ToSingle(data, i * 12 + 8);
            }
            op.CloseFile();
        }

        [Fact]
        public void DeletingARangeDropsItsRecordsAndMovesTheLaterOnesBack()
        {
            CDataCollect collect = new CDataCollect();
            string src = Path.GetTempFileName(), des = Path.GetTempFileName();
            // 索引的最后一条记录是数据的结尾，0..9共10条参与处理
            SourceDataOperator srcOp, desOp;
            OutStatAlgorithm alg = Open(collect, src, 11, out srcOp);
            OutStatAlgorithm target = Open(collect, des, 0, out desOp);
            Assert.True(alg.LinkAssicate(target));

            Assert.True(alg.DeleteData(1f, 2.0, 5.0, null));
            srcOp.CloseFile();
            desOp.CloseFile();
            long[] pos;
            float[] values;
            ReadBack(des, collect, out pos, out values);
            Assert.Equal(new long[] { 0, 1, 2, 3, 4, 5, 6 }, pos);
            Assert.Equal(new float[] { 0, 1, 2, 6, 7, 8, 9 }, values);
            File.Delete(src);
            File.Delete(des);
        }
    
        [Theory]
        [InlineData("Intercept", new long[] { 0, 1, 2, 3 }, new float[] { 3, 4, 5, 6 })]
        [InlineData("Resample", new long[] { 0, 0, 1, 1 }, new float[] { 3, 4, 5, 6 })]
        [InlineData("DeleteRanges", new long[] { 0, 1, 2, 3 }, new float[] { 0, 4, 5, 9 })]
        public void InterceptResampleAndRangeDeleteRebaseTheKeptRecords(string job, long[] expectedPos, float[] expectedValues)
        {
            CDataCollect collect = new CDataCollect();
            string src = Path.GetTempFileName(), des = Path.GetTempFileName();
            SourceDataOperator srcOp, desOp;
            OutStatAlgorithm alg = Open(collect, src, 11, out srcOp);
            OutStatAlgorithm target = Open(collect, des, 0, out desOp);
            Assert.True(alg.LinkAssicate(target));
            switch (job)
            {
                case "Intercept": Assert.True(alg.Intercept(1f, -1, 3.0, 6.0, true, null)); break;
                case "Resample": Assert.True(alg.ResampleData(1f, 0.5f, -1, 3.0, 6.0, false, false, null)); break;
                default:
                    Start_End a = new Start_End { m_StartTime = 0f, m_EndTime = 3f };
                    Start_End b = new Start_End { m_StartTime = 5f, m_EndTime = 8f };
                    Assert.True(alg.DeleteData(1f, new System.Collections.Generic.List<Start_End> { a, b }, null));
                    break;
            }
            srcOp.CloseFile();
            desOp.CloseFile();
            long[] pos;
            float[] values;
            ReadBack(des, collect, out pos, out values);
            Assert.Equal(expectedPos, pos);
            Assert.Equal(expectedValues, values);
            File.Delete(src);
            File.Delete(des);
        }
}
}
