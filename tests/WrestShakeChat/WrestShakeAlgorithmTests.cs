extern alias WrestShakeChat;
using System;
using System.IO;
using Xunit;
using WrestShakeAlgorithm = WrestShakeChat::ViewControl.WrestShakeAlgorithm;
using ErrorType = WrestShakeChat::ViewControl.ErrorType;

namespace Tests.WrestShakeChatTests
{
    public class WrestShakeAlgorithmTests
    {
        // A shaft turning at a constant 10 rev/s, sampled at 5 kHz for one second: a key-phase
        // pulse once a revolution and a wheel of 8 teeth, a little behind the key.
        private static void MakeSignals(out float[] key, out float[] wheel)
        {
            int n = 5000;
            key = new float[n];
            wheel = new float[n];
            for (int i = 0; i < n; i++)
            {
                double t = i / 5000.0;
                key[i] = (float)Math.Sin(2 * Math.PI * 10 * t);
                wheel[i] = (float)Math.Sin(2 * Math.PI * 80 * t - 0.3);
            }
        }

        [Fact]
        public void EvenWheelAtConstantSpeed_GivesEqualToothSpacesAndNoTwist()
        {
            float[] key, wheel;
            MakeSignals(out key, out wheel);
            WrestShakeAlgorithm alg = new WrestShakeAlgorithm();
            alg.SetParam(8, 0f, 5000f, 256);
            alg.FillData(key, wheel);

            Assert.True(alg.CalWheelSpaceData());
            Assert.Equal(8, alg.m_Result.m_WheelSpaceData.Length);
            foreach (float space in alg.m_Result.m_WheelSpaceData)
            {
                Assert.InRange(space, 2 * Math.PI / 8 - 0.01, 2 * Math.PI / 8 + 0.01);
            }

            Assert.True(alg.CalResultData());
            Assert.NotEmpty(alg.m_Result.m_NiuJiao);
            foreach (float twist in alg.m_Result.m_NiuJiao)
            {
                Assert.InRange(twist, -0.01, 0.01);
            }
        }

        [Fact]
        public void WheelSpaceFileCutShortAfterTheHeader_IsReportedDamaged()
        {
            float[] key, wheel;
            MakeSignals(out key, out wheel);
            WrestShakeAlgorithm alg = new WrestShakeAlgorithm();
            alg.SetParam(8, 0f, 5000f, 256);
            alg.FillData(key, wheel);
            Assert.True(alg.CalWheelSpaceData());
            string file = Path.GetTempFileName();
            try
            {
                Assert.True(alg.SaveWheelSpaceData(file));
                float[] spaces;
                Assert.Equal(ErrorType.Non, WrestShakeAlgorithm.CheckWheelSpaceData(file, 8, out spaces));
                Assert.Equal(alg.m_Result.m_WheelSpaceData, spaces);

                // only two of the eight tooth spacings are left after the header
                using (FileStream stream = new FileStream(file, FileMode.Open))
                {
                    stream.SetLength(stream.Length - 6 * 4);
                }
                Assert.Equal(ErrorType.DataDestory, WrestShakeAlgorithm.CheckWheelSpaceData(file, 8, out spaces));
                Assert.Null(spaces);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
