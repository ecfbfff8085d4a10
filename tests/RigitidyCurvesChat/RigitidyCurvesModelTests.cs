extern alias RigitidyCurvesChat;
using System.Linq;
using System.Xml;
using Xunit;
using RigitidyCurvesModel = RigitidyCurvesChat::ViewControl.RigitidyCurvesModel;
using RigitidyCurvesStep = RigitidyCurvesChat::ViewControl.RigitidyCurvesStep;
using WpfParam = RigitidyCurvesChat::ViewControl.WpfParam;
using WpfSignal = RigitidyCurvesChat::ViewControl.WpfSignal;
using TraningMeterType = RigitidyCurvesChat::Algorithm.CommonMethodPropery.TraningMeterType;

namespace Tests.RigitidyCurvesChatTests
{
    public class RigitidyCurvesModelTests
    {
        static Algorithm.Signal MakeSignal(TraningMeterType type)
        {
            Algorithm.Signal signal = new Algorithm.Signal();
            signal.SetMeasureType(0, (int)type);
            return signal;
        }

        [Fact]
        public void GetAllLeftSignal_OffersSpeedForXAndTrendForY_NotTheOnesAPairUses()
        {
            var model = new RigitidyCurvesModel();
            Algorithm.Signal speed1 = MakeSignal(TraningMeterType.同步旋转机);
            Algorithm.Signal speed2 = MakeSignal(TraningMeterType.同步旋转机);
            Algorithm.Signal trend = MakeSignal(TraningMeterType.通频趋势);
            model.m_lstSignal.AddRange(new[] { speed1, trend, speed2 });
            var pair = new WpfParam();
            pair.XSignal = new WpfSignal(speed1);
            model.m_WpfParams.Add(pair);

            var left = model.GetAllLeftSignal(true);
            Assert.Equal(new[] { speed2 }, left.Select(s => s.Signal).ToArray());
            Assert.Equal(new[] { trend }, model.GetAllLeftSignal(false).Select(s => s.Signal).ToArray());
        }

        [Fact]
        public void StepCommands_MoveBetweenParamSetupAndResult()
        {
            var model = new RigitidyCurvesModel();
            model.NextStepCommand.Execute(null);
            Assert.Equal(RigitidyCurvesStep.Result, model.RigitidyCurvesStep);
            Assert.True(model.IsLast);
            Assert.False(model.IsFirst);

            model.PreviewStepCommand.Execute(null);
            Assert.Equal(RigitidyCurvesStep.ParamSetup, model.RigitidyCurvesStep);
            Assert.True(model.IsFirst);
            Assert.False(model.IsLast);
        }

        [Fact]
        public void LayOut_KeepsSelectedPairsAndLineHeight()
        {
            var model = new RigitidyCurvesModel();
            model.m_lstSelParam.AddRange(new[] { 0, 2 });
            model.m_ShowLineHeight = 2.5;
            var doc = new XmlDocument();
            XmlElement element = doc.CreateElement("Chat");
            doc.AppendChild(element);
            model.SaveLayOut(element);

            var loaded = new RigitidyCurvesModel();
            loaded.LoadLayOut(element);
            Assert.Equal(new[] { 0, 2 }, loaded.m_lstSelParam.ToArray());
            Assert.Equal(2.5, loaded.m_ShowLineHeight);
        }
    }
}
