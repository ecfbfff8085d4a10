extern alias ShockCoefModel;
using System.Collections.Generic;
using Algorithm;
using Display;
using ShockCoefModel::ProjectModel;
using Tests.FreqDumpModelTests;
using Xunit;

namespace Tests.ShockCoefModelTests
{
    public class ShockCoefModelTests
    {
        class Rows : ChockCoefControl
        {
            public Dictionary<string, ProjectChat.DisplayInfo> Content { get { return contentInfo; } }
        }

        [Fact]
        public void ShockCoef_IsPeakOverMeanOfPeakAndMinimum()
        {
            ShockCoefAlgorithm alg = new ShockCoefAlgorithm();
            Assert.Equal(1.5f, alg.GetShockCoef(3, new[] { 2f, -6f, 3f }));
            Assert.Equal(1.5f, alg.GetShockCoef(2, new[] { 2f, -6f, 0f }));
            Assert.Equal(0f, alg.GetShockCoef(2, new[] { 0f, 0f }));
        }

        [Fact]
        public void WithoutDoubleCursor_ResultIsMissing_AndShownAsDashes()
        {
            AnswerChat chat = new AnswerChat();
            chat.Answers[QUERY_ID.OPERATE_QUERY_CURSORTYPE] = (int)CURSOR_TYPE.CURSOR_TYPE_SINGLE;
            chat.Answers[QUERY_ID.OPERATE_QUERY_Y_DIGITS] = 2;
            ShockCoefAlgorithm alg = new ShockCoefAlgorithm { chat = chat };
            Signal source = new Signal();
            source.SetDataBuffer(new DataBuffer(0));
            source.ChangeSignalName("S1");
            ShockCoefSignal output = (ShockCoefSignal)alg.LinkSourceSignal(source);
            alg.UpdateDataSource(null, new DataChangedEventArgs(source));
            Assert.Equal(-1f, output.GetDumpAttri().CalResult);
            Assert.Equal(2, output.GetDumpAttri().Digits);

            Rows rows = new Rows();
            rows.SetStyle(new StyleParamter());
            rows.UpdateDataSource(null, new DataChangedEventArgs(output));
            Assert.Equal("--", rows.Content[output.GetSerialNumber()].valueInfo);
        }
    }
}
