extern alias StressLoadChat;
using System.Linq;
using Algorithm;
using Xunit;
using StressLoadModel = StressLoadChat::ViewControl.StressLoadModel;
using StressLoadStep = StressLoadChat::ViewControl.StressLoadStep;
using WpfParam = StressLoadChat::ViewControl.WpfParam;
using WpfSignal = StressLoadChat::ViewControl.WpfSignal;

namespace Tests.StressLoadChatTests
{
    public class StressLoadModelTests
    {
        static Signal MakeSignal(SignalConst.ENUM_Measure_Type measure, SignalConst.ENUM_Meterage_Type meterage)
        {
            Signal signal = new Signal();
            signal.SetMeasureType((int)measure, (int)meterage);
            return signal;
        }

        [Fact]
        public void GetAllLeftSignals_OfferStaticStrainAndLoad_NotTheOnesARowUses()
        {
            var model = new StressLoadModel();
            Signal strain1 = MakeSignal(SignalConst.ENUM_Measure_Type.MST_STATIC, SignalConst.ENUM_Meterage_Type.MT_Strain_Static);
            Signal strain2 = MakeSignal(SignalConst.ENUM_Measure_Type.MST_STATIC, SignalConst.ENUM_Meterage_Type.MT_Strain_Static);
            Signal load = MakeSignal(SignalConst.ENUM_Measure_Type.MST_STATIC, SignalConst.ENUM_Meterage_Type.MT_Load);
            model.m_lstSignal.AddRange(new[] { strain1, load, strain2 });
            var row = new WpfParam();
            row.LoadSignal = new WpfSignal(strain1);
            model.m_WpfStrainParams.Add(row);

            Assert.Equal(new[] { strain2 }, model.GetAllLeftStrainSignal().Select(s => s.Signal).ToArray());
            Assert.Equal(new[] { load }, model.GetAllLeftLoadSignal().Select(s => s.Signal).ToArray());
        }

        [Fact]
        public void StepCommands_MoveBetweenParamSetupAndResult()
        {
            var model = new StressLoadModel();
            model.NextStepCommand.Execute(null);
            Assert.Equal(StressLoadStep.Result, model.StressLoadStep);
            Assert.True(model.IsLast);
            Assert.False(model.IsFirst);

            model.PreviewStepCommand.Execute(null);
            Assert.Equal(StressLoadStep.ParamSetup, model.StressLoadStep);
            Assert.True(model.IsFirst);
            Assert.False(model.IsLast);
        }
    }
}
