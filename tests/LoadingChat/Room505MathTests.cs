extern alias LoadingChat;
using Xunit;
using Room505Math = LoadingChat::ViewControl.Views.Room505Math;

namespace Tests.LoadingChatTests
{
    public class Room505MathTests
    {
        [Fact]
        public void CalcPressCalibrate_LinearSensorGivesSlopeOffsetAndNoErrors()
        {
            // 5 steps 0.1..0.9, one load and one unload run (the unload run in reverse order), output 2p + 0.5
            float[] p = { 0.1f, 0.3f, 0.5f, 0.7f, 0.9f, 0.9f, 0.7f, 0.5f, 0.3f, 0.1f };
            float[] data = new float[p.Length];
            for (int i = 0; i < p.Length; i++)
                data[i] = 2 * p[i] + 0.5f;
            var param = new Room505Math.PRESSURESENSOR_PARAMS { bisAdd = true, nStep = 5, nLoad = 1, fStartPressure = 0.1f, fDeltP = 0.2f };
            var result = new Room505Math.PRESSURESENSOR_RESULT();

            Assert.True(Room505Math.CalcPressCalibrate(data, param, ref result));
            Assert.Equal(2.0, result.fSlope, 3);
            Assert.Equal(0.5, result.fZeroOffset, 3);
            Assert.Equal(0.0, result.fLinear, 3);
            Assert.Equal(0.0, result.fSlow, 3);

            // 4 steps are outside the 5..8 the calculation supports
            param.nStep = 4;
            Assert.False(Room505Math.CalcPressCalibrate(data, param, ref result));
        }

        [Fact]
        public void CalcPressCalibrate_UnloadingLinearSensorHasNoNonlinearity()
        {
            // Unloading (bisAdd false): 5 steps 0.9 down to 0.1, one run down and one back up, output 2p + 0.5
            float[] p = { 0.9f, 0.7f, 0.5f, 0.3f, 0.1f, 0.1f, 0.3f, 0.5f, 0.7f, 0.9f };
            float[] data = new float[p.Length];
            for (int i = 0; i < p.Length; i++)
                data[i] = 2 * p[i] + 0.5f;
            var param = new Room505Math.PRESSURESENSOR_PARAMS { bisAdd = false, nStep = 5, nLoad = 1, fStartPressure = 0.9f, fDeltP = 0.2f };
            var result = new Room505Math.PRESSURESENSOR_RESULT();

            Assert.True(Room505Math.CalcPressCalibrate(data, param, ref result));
            Assert.Equal(0.0, result.fLinear, 3);
            Assert.Equal(0.0, result.fPrecision, 3);
        }
    }
}
