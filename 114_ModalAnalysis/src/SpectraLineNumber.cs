/*
 * Supplies LineCountView with its per-pair calculation, a half spectrum of reference against
 * response at the selected point count.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using AnalysisInterface;
using Display;
using ViewControl;

namespace ModalAnalysis
{
    public class SpectraLineNumber : LineCountView
    {
        protected override Algorithm.dcomplex[] CalculateData(Tunnel refTunnel, Tunnel responseTunnel)
        {
            Algorithm.dcomplex[] outputData = null;
            // A null channel yields null; when both arguments are the same reference channel the
            // result is its auto spectrum.
            if (refTunnel != null && responseTunnel != null)
            {
                outputData = Algorithm.OPPolylscf.CalcHalfSpectrum(refTunnel.Data, responseTunnel.Data, this.SelectedAnalysisPoint);
            }
            return outputData;
        }
    }
}
