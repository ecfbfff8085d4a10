/*
 * Operational test method that sets Method to OMA before base initialization, so it receives the
 * operational algorithm list with AutoCrossSpectrum as the default.
 */
using Algorithm;
using ZalneBex;
using TalveDor;
using ObdeVio;
using DHMedia;
using FenbeVel;
using Project;
using System.Windows.Controls;

namespace ModalAnalysis
{
    /// <summary>
    /// 工况试验方法
    /// </summary>
    public class OMA : ExperimentMethod
    {
        #region Protected Functions
        protected override void Initialization()
        {
            Method = ModalMethod.OMA;
            base.Initialization();
        }
        #endregion Protected Functions
    }
}
