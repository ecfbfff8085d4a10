/*
 * Variant of SelfRelationCurveView for the selected frequency node. Instead of the correlation
 * curve it plots the node's estimated damping series with its polynomial-fit series as a help
 * line, and it sets both column titles from MultiLanguage text.
 */
using System.Collections.Generic;
using System.Windows.Media;
using QUANOFEN;
using ObdeVio;
using Display;

namespace ModalAnalysis.Views
{
    public class DampingValidationView : SelfRelationCurveView
    {
        public DampingValidationView() : base()
        {
            this.FreqTitle = MultiLanguage.GetText(19514);
            this.ParamTitle = MultiLanguage.GetText(19526);
        }

        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="fn"></param>
        protected override void RenderChart(FreqencyNode fn)
        {
            // Nothing is drawn until eigenvalues exist and all four position and damping arrays
            // are set. In that case the chart is left untouched.
            if (!this.EFDDModel.IsEigValueCalculated ||
                fn == null ||
                fn.EstimateXPos == null || fn.EstimateDamp == null ||
                fn.PolyXPos == null || fn.PolyDamp == null)
                return;

            List<SerialData> sdList = new List<SerialData>(2);
            List<System.Windows.Media.Pen> penList = new List<Pen>(2);

            sdList.Add(new SerialData(fn.EstimateXPos, fn.EstimateDamp, 1024));
            penList.Add(new Pen(Brushes.Red, 1));
            sdList.Add(new SerialData(fn.PolyXPos, fn.PolyDamp, 1024));
            penList.Add(new Pen(Brushes.Blue, 1));

            double[] dXData = this.EFDDModel.XFFTData;
            double[] dCorrData = fn.CorrData;

            List<Tunnel> tunnels = new List<Tunnel>();
            List<float[]> xDataList = new List<float[]>();
            List<float[]> yDataList = new List<float[]>();

            // The estimated series is drawn as the first tunnel's line, and the fitted series goes
            // separately as the help line. ExtFun.ToSingle turns each double array into the float
            // arrays the chart helper takes.
            tunnels.Add(this.EFDDModel.CurrentDataFile.Tunnels[0]);
            xDataList.Add(ObdeVio.ExtFun.ToSingle(fn.EstimateXPos));
            yDataList.Add(ObdeVio.ExtFun.ToSingle(fn.EstimateDamp));
            ControlHelper.AddLineForHelpLine(this.corrDataChat
                , tunnels, xDataList, yDataList
                , ExtFun.ToSingle(fn.PolyXPos), ExtFun.ToSingle(fn.PolyDamp));
        }

        /// <summary>
        /// Applies the style to the same corrDataChat chart that the base class draws on.
        /// </summary>
        public override void ParamChange(Display.StyleParamter styleParam)
        {
            this.corrDataChat.SetStyleParamter(styleParam);
        }
    }
}
