extern alias SpoilageGeneModel;
using Algorithm;
using Display;
using SpoilageGeneModel::ProjectModel;
using Tests.FreqDumpModelTests;
using Xunit;

namespace Tests.SpoilageGeneModelTests
{
    public class SpoilageGeneModelTests
    {
        static BaseChat DoubleCursorChat(System.Windows.Forms.Panel panel, int left, int right)
        {
            BaseChat chat = CursorChat.Make(panel, left, right);
            ((Condition)chat.GetAllLineController()[0].GetCondition()).m_nDigitsY = 2;
            return chat;
        }

        /// <summary>A spectrum channel holding one block.</summary>
        class Spectrum : Signal
        {
            public Spectrum(float[] freq, float[] amp)
            {
                m_DataBuffer = new DataBuffer(DataBuffer.BLOCK_DATA);
                ChangeSignalName("AI1-01");
                SaveBlockDataToBuffer(0, amp.Length, amp, freq, true, false);
            }
        }

        [Fact]
        public void GeneOfThePeakBetweenTheCursors_IsQTimesHalfPowerWidthOverPeakFrequency()
        {
            // peak 8 at 30 Hz over a floor of 1: more than 3 dB, so K = 0.7071 and Q = 1; the
            // curve crosses 5.657 at bins 2.414 and 3.586, 1.172 bins of 10 Hz
            Signal source = new Spectrum(new float[] { 0, 10, 20, 30, 40, 50, 60 }, new float[] { 1, 2, 4, 8, 4, 2, 1 });
            using (System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel())
            {
                GeneAlgorithm alg = new GeneAlgorithm { chat = DoubleCursorChat(panel, 6, 0) };
                GeneSignal gene = (GeneSignal)alg.LinkSourceSignal(source);
                alg.UpdateDataSource(null, new DataChangedEventArgs(source));

                GeneAttri att = gene.GetGeneAttri();
                Assert.Equal(30f, att.Freq);
                Assert.Equal(1.1715729f * 10f / 30f, att.CalResult, 4);
                Assert.Equal(2, att.Digits);
            }
        }

        [Fact]
        public void PeakAtTheRangeEnd_GivesNoGene()
        {
            Signal source = new Spectrum(new float[] { 0, 10, 20, 30 }, new float[] { 1, 2, 4, 8 });
            using (System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel())
            {
                GeneAlgorithm alg = new GeneAlgorithm { chat = DoubleCursorChat(panel, 0, 3) };
                GeneSignal gene = (GeneSignal)alg.LinkSourceSignal(source);
                alg.UpdateDataSource(null, new DataChangedEventArgs(source));
                Assert.Equal(0f, gene.GetGeneAttri().CalResult);
                Assert.Equal(0f, gene.GetGeneAttri().Freq);
            }
        }
    }
}
