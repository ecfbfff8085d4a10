extern alias BalancerChat;
extern alias OrderAlgorithm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Algorithm;
using ObdeVio;
using Tests.AnalysisManageTests;
using Xunit;
using BalanceHelper = BalancerChat::ViewControl.BalanceHelper;
using BalancerGroup = OrderAlgorithm::Algorithm.BalancerGroup;
using BalanceLevel = BalancerChat::ViewControl.BalanceLevel;

namespace Tests.BalancerChatTests
{
    // One-plane balancing at a fixed 3000 r/min: one channel at 12800 Hz bound to the balancer group as the setup
    // step binds it, the 1X of the initial and trial runs read from the Bode point as the measure steps read it, and
    // the correction through CalcBalance as CalPlusWeight takes it. The pages are WPF, which Mono cannot load, and
    // BalanceData holds a WPF-typed map: their steps are followed, the classes under them driven directly.
    [Collection("FuntionLib.Funtion")]
    public class OnePlaneBalanceTests
    {
        [Fact]
        public void ATrialRunGivesTheCorrectionMassAndAngle()
        {
            // SetupPanel.GetLevelInfos: the grade texts as "label,remark", the level from the label; Validate wants it > 0
            List<BalanceLevel> levels = Enumerable.Range(3252, 11).Select(id => MultiLanguage.GetText(id))
                .Where(c => !string.IsNullOrEmpty(c) && c.Contains(",")).Select(c => c.Split(','))
                .Where(t => t.Length == 2).Select(t => new BalanceLevel { Label = t[0], Remark = t[1] }).ToList();
            float grade = levels.Single(l => l.Label == "G2.5").Level;
            Assert.Equal(2.5f, grade);

            // SetupPanel.BindAlgorithm → BalanceHelper.BindAlgorithm with the fixed speed (which also names the WPF
            // message box): its group, given the query, binds the channel
            OnlineChannels channels = new OnlineChannels(12800, "vib");
            BalancerGroup group = new BalancerGroup { m_Query = channels.Manage.m_Query };
            group.SetSerialSignal(new[] { channels.Signals[0] }, null, null, "plane", true, 3000);
            Signal bode = group.GetBodeSignal("plane", 0);
            channels.Start();
            long pos = 0;
            Func<double, double, float[]> run = (amp, phase) =>
            {
                for (int block = 0; block < 4; block++, pos += 1024)
                    channels.Feed(Enumerable.Range(0, 1024)
                        .Select(n => (float)(amp * Math.Cos(2 * Math.PI * 50 * (pos + n) / 12800 - phase * Math.PI / 180))).ToArray());
                // PreMeasure / PlusWeight FillData: 1X from the last Bode point
                STATDATA stat = bode.GetLastStatBuffer();
                return new[] { Utility.CalAmp(stat.zData[8], stat.zData[9]), Utility.CalPhaseToAngle(stat.zData[8], stat.zData[9]), stat.statValue };
            };
            float[] initial = run(2, 60);
            // PlusWeight: the suggested trial mass for a 100 kg rotor at 100 mm
            float[] trialMass = BalanceHelper.CalReckonMass(100, initial[2], 100, grade);
            float[] trial = run(2.23607, 86.565);

            // CalPlusWeight → CalAffectCoeif, CalMass: a 20 g trial at 105°, removed
            BALDATA_SINGLE data = new BALDATA_SINGLE { fltOriginalMag = initial[0], fltOriginalPha = initial[1],
                fltPlaneMag = trial[0], fltPlanePha = trial[1], fltPhaneAngle = 105, fltPlaneWeight = 20 };
            float coefAmp = 0, coefPhase = 0, mass = 0, angle = 0;
            BalanceHelper.CalcBalancer.DH_Balance_Single_CalcCoef(data, ref coefAmp, ref coefPhase);
            BalanceHelper.CalcBalancer.DH_Balance_Single(data, coefAmp, coefPhase, ref mass, ref angle);

            Assert.Equal(new[] { 2.0, 60, 3000 }, initial.Select(v => Math.Round(v, 2)));
            Assert.Equal(new[] { 2.24, 86.57, 3000 }, trial.Select(v => Math.Round(v, 2)));
            Assert.Equal(new[] { 39.79, 79.58 }, trialMass.Select(v => Math.Round(v, 2)));
            Assert.Equal(new[] { 0.05, 45 }, new[] { Math.Round(coefAmp, 3), Math.Round(coefPhase, 1) });
            Assert.Equal(new[] { 40, 195.0 }, new[] { Math.Round(mass, 1), Math.Round(angle, 1) });
        }

        [Fact]
        public void TwoPlanesWithUnlikeTrialWeightsGiveTheWeightsThatCancelTheVibration()
        {
            // a plane's weight moves its own sensor by 1 and the other by 0.5; trials of 10 g at 0° and 20 g at 90°, removed
            Complex[] original = { 2, new Complex(0, 3) }, trial = { 10, new Complex(0, 20) };
            Complex[] runs = Enumerable.Range(0, 4).Select(k => original[k % 2] + (k / 2 == k % 2 ? 1 : 0.5) * trial[k / 2]).ToArray();
            Func<Complex[], float[]> mag = c => c.Select(v => (float)v.Magnitude).ToArray();
            Func<Complex[], float[]> pha = c => c.Select(v => (float)(v.Phase * 180 / Math.PI)).ToArray();
            BALDATA data = new BALDATA { fltOriginalMag = mag(original), fltOriginalPha = pha(original), nWeightStatus = new int[2],
                fltPlaneWeight = mag(trial), fltPhaneAngle = pha(trial), fltPlaneMag = mag(runs), fltPlanePha = pha(runs) };
            float[] mass = new float[2], angle = new float[2];
            Assert.True(BalanceHelper.CalcBalancer.DH_BalanceWeight(data, 2, false, mass, angle));
            Assert.Equal(new[] { 3.333, 143.13, 4.216, 288.43 },
                new[] { Math.Round(mass[0], 3), Math.Round(angle[0], 2), Math.Round(mass[1], 3), Math.Round(angle[1], 2) });
        }
    }
}
