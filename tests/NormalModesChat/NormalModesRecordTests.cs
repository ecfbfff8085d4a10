extern alias NormalModesChat;
using System;
using System.Collections.Generic;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using ZalneBex;
using NM = NormalModesChat::ViewControl;

namespace Tests.NormalModesChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class NormalModesRecordTests
    {
        // The model as MainPanel makes it, its rows as ParameterSetView adds them over the online signals, then
        // SweepFreqView's and ControlsetView's Loaded steps; force 10·sin(2π·20t) and three outputs at 1000 Hz,
        // 12 s in 1000-sample packets. By hand over the 10,000 samples from the force's rising zero crossing:
        // amplitude / phase / quadrature 2 / -80 / -1.9696, 0.5 / -30 / -0.25, 1 / -120 / -0.8660, purity 0.93910.
        [Fact]
        public void ASineRecordGivesEachOutputsAmplitudePhaseAndThePurity()
        {
            OnlineChannels channels = new OnlineChannels(1000f, "force", "out1", "out2", "out3");
            NM.NormalModesModel model = new NM.NormalModesModel();
            List<Signal> signals = new List<Signal>();
            channels.Manage.m_OnlineSignalQuery.FindSignal(new List<int> { SIGNAL_TYPE.SIGNAL_TYPE_TIME }, ref signals, true, false);
            SpectrumSignal.SourceSignals = new SigList();
            SpectrumSignal.SourceSignals.AddRange(signals);
            for (int i = 0; i < 4; i++)
            {
                SpectrumSignal row = new SpectrumSignal { IsInput = i == 0 };
                row.InitSpectrumSignal();
                row.SelectedSignal = row.Signals[i];
                (i == 0 ? model.InputSpectrumSignals : model.OutputSpectrumSignals).Add(row);
            }
            model.InitMIF(true);
            model.FinishParameterSet();
            model.ClearData();
            model.PrepareStartSample();

            channels.Start();
            double[] amp = { 10, 2, 0.5, 1 }, pha = { 0, -80, -30, -120 };
            for (int packet = 0; packet < 12; packet++)
            {
                float[] block = new float[4000];
                for (int i = 0; i < block.Length; i++)
                    block[i] = (float)(amp[i % 4] * Math.Sin(2 * Math.PI * 20 * (packet * 1000 + i / 4) / 1000.0 + pha[i % 4] * Math.PI / 180));
                channels.Feed(block);
            }

            Assert.True(model.AllowSaveModesData);
            NM.SpecialDisplayRow row0 = model.OutputResponse[0];
            Assert.Equal(2, row0.Item_1_Amp.Value, 3);
            Assert.Equal(-80, row0.Item_1_Pha.Value, 1);
            Assert.Equal(-1.9696, row0.Item_1_Real.Value, 3);
            Assert.Equal(0.5, row0.Item_2_Amp.Value, 3);
            Assert.Equal(-30, row0.Item_2_Pha.Value, 1);
            Assert.Equal(-0.25, row0.Item_2_Real.Value, 3);
            Assert.Equal(1, row0.Item_3_Amp.Value, 3);
            Assert.Equal(240, row0.Item_3_Pha.Value, 1);
            Assert.Equal(-0.8660, row0.Item_3_Real.Value, 3);
            Assert.Equal(0.93910, model.FltValueChundu, 4);
        }
    }
}
