using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DORVAREN.Demarcate;
using DORVAREN.Demarcate.StrainBalanceScope;
using DORVAREN.Demarcate.StrainValue;
using DORVAREN.Demarcate.VoltageZero;
using Xunit;

namespace Tests.DemarcateLibTests
{
    // The calibration templates (ranges with their standard values and the item's extra settings) are
    // saved to and read from the template file under Imports/demarcate (DemarcateCfgFile). The file
    // path is fixed once from ObdeVio.Utility.ImportsDir and the language, with '\' separators; here it is
    // relative, so each test works in its own current directory, holding the folders the program ships.
    // Mono maps '\' when it opens a file but not in File.Exists, so the mapped path is a link to the file
    // named with the Windows path.
    [Collection("FuntionLib.Funtion")]
    public class DecmarcateTemplateHelperTests : IDisposable
    {
        private readonly string m_oldDir = Environment.CurrentDirectory;
        private readonly string m_oldImports = ObdeVio.Utility.ImportsDir;
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "demarcate_" + Guid.NewGuid().ToString("N"));

        public DecmarcateTemplateHelperTests()
        {
            ObdeVio.Utility.ImportsDir = "imports";
            foreach (string lang in new[] { ObdeVio.MultiLanguage.LanguageType ?? "", "english", "chinese" })
            {
                Directory.CreateDirectory(Path.Combine(m_dir, "imports", "demarcate", lang));
                string file = "imports/demarcate/" + lang + "/Template.xml";
                using (Process ln = Process.Start(new ProcessStartInfo("ln", "-sf '" + Path.Combine(m_dir, file.Replace('/', '\\')) + "' '" + file + "'")
                    { WorkingDirectory = m_dir, UseShellExecute = false }))
                {
                    ln.WaitForExit();
                }
            }
            Environment.CurrentDirectory = m_dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_oldDir;
            ObdeVio.Utility.ImportsDir = m_oldImports;
            Directory.Delete(m_dir, true);
        }

        private static DecmarcateTemplateHelper<int, float> NewHelper()
        {
            DecmarcateTemplateHelper<int, float> helper = new DecmarcateTemplateHelper<int, float>();
            helper.ScopeConverter = Convert.ToInt32;
            helper.StandardConverter = s => Convert.ToSingle(s, System.Globalization.CultureInfo.InvariantCulture);
            return helper;
        }

        [Fact]
        public void SavedTemplateIsReadBackWithSortedStandardsAndItsExtraSettings()
        {
            MeasureRange<int, float> range = new MeasureRange<int, float>();
            range.Scope = 10;
            range.Standards.AddRange(new[] { 8f, 2f, 5f });
            VoltageZeroExtendParameter extra = new VoltageZeroExtendParameter();
            extra.Delay = 300;
            extra.AverageCount = 20;
            extra.WarmupMinutes = 15;
            NewHelper().Save(3, "VoltageZero", new DecmarcateTemplate<int, float>
            {
                TemplateName = "zero 10V",
                ShowStat = true,
                Ranges = new List<MeasureRange<int, float>> { range },
                ExtendParameter = extra
            });

            DecmarcateTemplate<int, float> read = NewHelper().Read(3, "VoltageZero");

            Assert.Equal("zero 10V", read.TemplateName);
            Assert.True(read.ShowStat);
            Assert.Single(read.Ranges);
            Assert.Equal(10, read.Ranges[0].Scope);
            Assert.Equal(new[] { 2f, 5f, 8f }, read.Ranges[0].Standards);
            VoltageZeroExtendParameter readExtra = Assert.IsType<VoltageZeroExtendParameter>(read.ExtendParameter);
            Assert.Equal(300, readExtra.Delay);
            Assert.Equal(20, readExtra.AverageCount);
            Assert.Equal(15, readExtra.WarmupMinutes);
        }

        [Fact]
        public void SavingAgainReplacesTheRangesAndOtherItemsOrInstrumentsFindNone()
        {
            DecmarcateTemplateHelper<int, float> helper = NewHelper();
            List<MeasureRange<int, float>> two = new List<MeasureRange<int, float>>
            {
                new MeasureRange<int, float> { Scope = 10, Standards = new List<float> { 1f } },
                new MeasureRange<int, float> { Scope = 20, Standards = new List<float> { 2f } }
            };
            helper.SaveTemplate(1, "VoltageValue", "first", false, two);
            helper.SaveTemplate(1, "VoltageValue", "second", false,
                new List<MeasureRange<int, float>> { new MeasureRange<int, float> { Scope = 5, Standards = new List<float> { 4f } } });

            DecmarcateTemplate<int, float> read = helper.Read(1, "VoltageValue");
            Assert.Equal("second", read.TemplateName);
            Assert.Single(read.Ranges);
            Assert.Equal(5, read.Ranges[0].Scope);
            Assert.Null(read.ExtendParameter);

            Assert.Null(helper.Read(1, "StrainValue").Ranges);
            Assert.Null(helper.Read(2, "VoltageValue").Ranges);
        }

        [Fact]
        public void SensorPointsSavedUnderADecimalCommaCultureAreReadBack()
        {
            // The sensor frequency response template, as FreqResponseHelper reads and writes it, on a
            // machine whose numbers are written with a decimal comma.
            System.Globalization.CultureInfo old = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                DecmarcateTemplateHelper<float, int> helper = new DecmarcateTemplateHelper<float, int>();
                helper.ScopeConverter = Convert.ToSingle;
                helper.StandardConverter = Convert.ToInt32;
                MeasureRange<float, int> range = new MeasureRange<float, int> { Scope = 1f };
                range.SensorStandards.Add(new CalibParam { Freq = 10.5f, Amp = 1.25f });
                range.SensorStandards.Add(new CalibParam { Freq = 160f, Amp = 2f });
                helper.SaveTemplate(1, "SensorFreqResponse", "sensor", false, new List<MeasureRange<float, int>> { range });

                List<CalibParam> read = Assert.Single(helper.Read(1, "SensorFreqResponse").Ranges).SensorStandards;
                Assert.Equal(new[] { 10.5f, 160f }, read.ConvertAll(p => p.Freq));
                Assert.Equal(new[] { 1.25f, 2f }, read.ConvertAll(p => p.Amp));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = old;
            }
        }

        // The main controller of the calibration screen: no channels in use, every other call answered with a default.
        class Controller : RealProxy
        {
            public Controller() : base(typeof(Common.IMainController)) { }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object ret = call.MethodName == "GetOnLineGroupChannelManage" ? new Channel.GroupChannelManage() : null;
                return new ReturnMessage(ret, new object[] { 0, 0 }, 2, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void ABridgeChangeGivesAOneRangeStrainTemplateItsNewRangeValue()
        {
            // one range, the second of the ranges the bridge offered, 500; the new bridge offers 200 and 2000
            DecmarcateTemplateHelper<StrainBalanceRangeValue, int> balances = new DecmarcateTemplateHelper<StrainBalanceRangeValue, int>();
            balances.ScopeConverter = StrainBanlanceRangeValueConverter.ToStrainBalanceRange;
            balances.StandardConverter = Convert.ToInt32;
            MeasureRange<StrainBalanceRangeValue, int> range = new MeasureRange<StrainBalanceRangeValue, int>();
            range.Scope = new StrainBalanceRangeValue { ScopeVal = 500, ScopeIndex = 1 };
            range.Standards.Add(100);
            balances.SaveTemplate(0, "StrainBalanceScope", "balance", false, new List<MeasureRange<StrainBalanceRangeValue, int>> { range });
            DecmarcateTemplateHelper<StrainRangeValue, int> values = new DecmarcateTemplateHelper<StrainRangeValue, int>();
            values.ScopeConverter = StrainRangeValueConverter.ToStrainValueRange;
            values.StandardConverter = Convert.ToInt32;
            MeasureRange<StrainRangeValue, int> valueRange = new MeasureRange<StrainRangeValue, int>();
            valueRange.Scope = new StrainRangeValue { ScopeVal = 500, ScopeIndex = 1 };
            valueRange.Standards.AddRange(new[] { 0, 100 });
            values.SaveTemplate(0, "StrainValue", "value", false, new List<MeasureRange<StrainRangeValue, int>> { valueRange });

            DemarcateEnv.Instance.SysMainController = (Common.IMainController)new Controller().GetTransparentProxy();
            try
            {
                Func<string, object> make = name => Activator.CreateInstance(typeof(DemarcateItem).Assembly.GetType("DORVAREN.Demarcate." + name), true);
                Action<object, string, object> set = (o, field, v) => o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, v);
                ADemarcateHelper balance = (ADemarcateHelper)make("StrainBalanceScope.StrainBalanceHelper");
                set(balance, "m_eventHandler", make("StrainBalanceScope.StrainBalanceEventHandler"));
                balance.SelectedChannel = new List<Channel.Channel_Key> { new Channel.Channel_Key() };
                ADemarcateHelper value = (ADemarcateHelper)make("StrainValue.StrainValueHelper");
                set(value, "m_strainHandler", make("StrainValue.StrainValueEventSingleHandler"));
                set(value, "_extendTemplate", make("StrainValue.StrainValueExtendTemplate"));
                value.CurrentItem = new DemarcateItem();
                foreach (ADemarcateHelper helper in new[] { balance, value })
                {
                    helper.GetType().GetMethod("OnSelectedScopeChanged").Invoke(helper, new object[] { null,
                        new StrainBalanceScopeControl.ScopeChangedEventArgs { ListScope = new List<string> { "200", "2000" } } });
                }
                Assert.Equal(2000, Assert.Single(balances.ReadTemplate(0, "StrainBalanceScope")).Scope.ScopeVal);
                Assert.Equal(2000, balance.DataGrid.Rows[0].Cells[1].Value);
                Assert.Equal(2000, Assert.Single(values.ReadTemplate(0, "StrainValue")).Scope.ScopeVal);
            }
            finally
            {
                DemarcateEnv.Instance.SysMainController = null;
            }
        }
    }

    // The error of a calibrated point may be given by a formula per item (DemarcateFormula); the
    // grids evaluate it with FormulaParser over the measured, zero and reference values.
    public class FormulaParserTests
    {
        [Fact]
        public void CalibrationErrorFormulaIsEvaluatedWithTheReadings()
        {
            float err = FormulaParser.Execute("(@MeasureStandard-@MeasureZero-@RevisoryStandard)/@RevisoryStandard*100",
                new FormulaParameter("@MeasureStandard", 10.25f),
                new FormulaParameter("@MeasureZero", 0.05f),
                new FormulaParameter("@RevisoryStandard", 10f));
            Assert.Equal(2f, err, 3);

            Assert.Equal(4f, FormulaParser.Execute("sqrt(abs(@MeasureZero))", new FormulaParameter("@MeasureZero", -16f)), 3);
        }

        [Fact]
        public void AdditionAndSubtractionAreEvaluatedLeftToRight()
        {
            FormulaParameter[] readings = { new FormulaParameter("@MeasureStandard", 9.75f),
                new FormulaParameter("@MeasureZero", 0.25f), new FormulaParameter("@RevisoryStandard", 10f) };
            Assert.Equal(0f, FormulaParser.Execute("@MeasureStandard-@RevisoryStandard+@MeasureZero", readings), 3);
            Assert.Equal(0.5f, FormulaParser.Execute("-@MeasureStandard+@RevisoryStandard+@MeasureZero", readings), 3);
            // a negative partial result followed by a further subtraction
            Assert.Equal(-0.5f, FormulaParser.Execute("@MeasureStandard-@RevisoryStandard-@MeasureZero", readings), 3);
            Assert.Equal(-19.75f, FormulaParser.Execute("-@MeasureStandard-@RevisoryStandard", readings), 3);
        }

        [Fact]
        public void MalformedFormulasAreRejected()
        {
            Assert.True(FormulaParser.ValidataFormula("(@MeasureStandard-@MeasureZero)/@RevisoryStandard"));
            Assert.False(FormulaParser.ValidataFormula("(@MeasureStandard-@MeasureZero/@RevisoryStandard"));
            Assert.False(FormulaParser.ValidataFormula("@MeasureStandard+*@MeasureZero"));
            Assert.False(FormulaParser.ValidataFormula("@MeasureStandard-"));
            Assert.False(FormulaParser.ValidataFormula(" "));
        }
    }
}
