extern alias ModalAnalysis;
using Algorithm;
using ModalAnalysis::ModalAnalysis;
using Xunit;

namespace Tests.ModalAnalysis
{
    public class DataFileInfoTests
    {
        // A channel held in memory as its data file stores it: all blocks' x values, then each block's
        // (re, im) pairs; two blocks of two lines here
        [Fact]
        public void GetBlockData_ReadsTheResponseOfTheRequestedBlock()
        {
            DataFileInfo file = new DataFileInfo();
            file.Tunnels.Add(new Tunnel
            {
                BlockSize = 2, InputTestNumber = 1, InputDirection = 0, OutputTestNumber = 2, OutputDirection = 0,
                Data = new float[] { 10, 20, 10, 20, 1, -1, 2, -2, 5, -5, 6, -6 },
            });

            double[] x;
            dcomplex[] y;
            file.GetBlockData("", 0, 0, 1, false, out x, out y);

            Assert.Equal(new double[] { 10, 20 }, x);
            Assert.Equal(new double[] { 1, 2 }, new[] { y[0].re, y[1].re });
            Assert.Equal(new double[] { -1, -2 }, new[] { y[0].im, y[1].im });
        }

        // A time channel is saved with an empty x array, so its block holds only the samples
        [Fact]
        public void LoadData_TimeChannelRange_ReadsTheSamplesFromTheStart()
        {
            string path = System.IO.Path.GetTempFileName();
            DataFileInfo file = DataFile.Create(path, "t");
            Signal s = Signal.CreateSignal(0, "V", 100f, 10, -10, 1, 0, "T1", 8, 1, 8, null);
            s.SaveSerialDataToBuffer(0, 0, 8, new float[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 0, false);
            Tunnel t = new Tunnel { DataType = s.GetDataType(), SingalInfo = s };
            file.Tunnels.Add(t);
            DataFile.Write(path, file);

            float[] x, y;
            DataFile.LoadData(path, t, 0, 2, 3, out x, out y, true);

            Assert.Equal(new float[] { 3, 4, 5 }, y);
        }
    }
}
