extern alias VibrationShockChat;
using System.Xml;
using Xunit;
using VibrationShockModel = VibrationShockChat::ViewControl.VibrationShockModel;
using VibrationShockStep = VibrationShockChat::ViewControl.VibrationShockStep;

namespace Tests.VibrationShockChatTests
{
    public class VibrationShockModelTests
    {
        [Fact]
        public void StepCommands_MoveToTheResultAndBackToTheFirstPage()
        {
            VibrationShockModel model = new VibrationShockModel();
            model.NextStepCommand.Execute(null);
            Assert.Equal(VibrationShockStep.Result, model.VibrationShockStep);
            Assert.True(model.IsLast);
            Assert.False(model.IsFirst);

            model.PreviewStepCommand.Execute(null);
            Assert.Equal(VibrationShockStep.ParamSetup, model.VibrationShockStep);
            Assert.True(model.IsFirst);
            Assert.False(model.IsLast);
        }

        [Fact]
        public void SelectedSignals_AreSavedAndReadBack()
        {
            VibrationShockModel model = new VibrationShockModel();
            model.m_lstSelSignal.Add(3);
            model.m_lstSelSignal.Add(7);
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("VibrationShock");
            doc.AppendChild(root);
            model.SaveLayOut(root);

            VibrationShockModel loaded = new VibrationShockModel();
            loaded.m_lstSelSignal.Add(1);
            loaded.LoadLayOut(root);
            Assert.Equal(new[] { 3, 7 }, loaded.m_lstSelSignal.ToArray());
        }
    }
}
