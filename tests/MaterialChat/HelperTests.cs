extern alias MaterialChat;
using System;
using System.Reflection;
using Xunit;
using Helper = MaterialChat::ViewControl.Helper;
using SectionTypes = MaterialChat::ViewControl.SectionTypes;
using TrialInfo = MaterialChat::ViewControl.TrialInfo;
using TrialType = MaterialChat::ViewControl.TrialType;

namespace Tests.MaterialChatTests
{
    public class HelperTests
    {
        // The main panel sets the trial and section type through internal setters.
        private static TrialInfo Trial(TrialType type, SectionTypes section)
        {
            TrialInfo trial = new TrialInfo();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(TrialInfo).GetProperty("TrialType", flags).SetValue(trial, type);
            typeof(TrialInfo).GetProperty("SectionType", flags).SetValue(trial, section);
            return trial;
        }

        [Fact]
        public void CalStress_PullOnRectangle_GivesForceOverAreaInMPa()
        {
            TrialInfo trial = Trial(TrialType.Pull, SectionTypes.Rectangle);
            trial.Width = 10;
            trial.Length = 10;
            Assert.Equal(10f, new Helper().CalStress(trial, 1000f), 3);
        }

        [Fact]
        public void CalStress_BendOnCircle_UsesSpanMomentOverSectionModulus()
        {
            TrialInfo trial = Trial(TrialType.Bend, SectionTypes.Circle);
            trial.SpanValue = 100;
            trial.Diameter = 10;
            // 32 * 1000 N * 0.1 m / (pi * 0.01^3 m^3) = 1018.59 MPa
            Assert.Equal(32 * 100.0 / (Math.PI * 1e-6) * 1e-6, new Helper().CalStress(trial, 1000f), 0);
        }

        // Calculate (btnCal_Click -> ReLoadLine -> UpdateResult) on a bending trial of a hollow circle (section box
        // index 2), D 10 mm, d 8 mm, span 100 mm: 1001 samples of 0-1000 µε at 0.1 N/µε, each point's stress by CalStress
        // of the rounded load, the greatest the maximum stress: 32·100 N·0.1 m / (π·0.01³ m³·(1 - 0.8⁴)) = 172.526 MPa.
        [Fact]
        public void CalStress_BendOnHollowCircle_TakesTheHole()
        {
            TrialInfo trial = Trial(TrialType.Bend, (SectionTypes)2);
            trial.Diameter = 10;
            trial.HollowDiameter = 8;
            trial.SpanValue = 100;
            Helper helper = new Helper();
            float maxStress = 0;
            for (int i = 0; i <= 1000; i++)
                maxStress = Math.Max(maxStress, Math.Abs(helper.CalStress(trial, ObdeVio.ExtFun.Round(0.1f * i, 3))));
            Assert.Equal(172.526, maxStress, 3);
        }

        [Fact]
        public void CalResultValue_BSB_IsRatioOfBothChannelsWithoutSign()
        {
            TrialInfo trial = Trial(TrialType.BSB, SectionTypes.Rectangle);
            Assert.Equal(0.25f, new Helper().CalResultValue(trial, -1f, 4f), 5);
        }

        [Fact]
        public void CalResultValue_Elas_DividesLoadByAreaAndChange()
        {
            TrialInfo trial = Trial(TrialType.Elas, SectionTypes.Rectangle);
            trial.SectionalArea = 100;
            // 2000 / (100 * 1e-6 * 0.5 * 1e-6) * 1e-9 = 40000
            Assert.Equal(40000f, new Helper().CalResultValue(trial, 2000f, 0.5f), 0);
        }
    }
}
