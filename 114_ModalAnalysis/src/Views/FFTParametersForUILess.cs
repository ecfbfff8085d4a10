using System;
using System.IO;
using ObdeVio;
using ZalneBex;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// Settings and run of the unattended (UI-less) modal analysis: the spectrum settings of the
    /// line-analysis tab plus, per mode, a base frequency and the band around it (Hz) in which the
    /// peak of the averaged spectrum is looked for. Execute runs the same steps as the tab
    /// (spectrum, peak pick, fit, parameters) through SpectrumXProxy and saves the result file.
    /// </summary>
    public class FFTParametersForUILess : FFTParameters
    {
        private static FFTParametersForUILess instance;

        public static FFTParametersForUILess Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FFTParametersForUILess();
                }
                return instance;
            }
        }

        /// <summary>Base frequency of each mode, Hz.</summary>
        public float[] BaseFreqs { get; set; }

        /// <summary>Half width of the search band of each mode, Hz; one per base frequency.</summary>
        public float[] ErrorFreqs { get; set; }

        /// <summary>
        /// Analyses one data file and writes the modal parameter file into the project's model
        /// folder, named after the time and the file's index. Returns null when no peak is found
        /// or the parameters cannot be computed.
        /// </summary>
        public ModelParamFileInfo Execute(DateTime time, DataFileInfo dataFile, int index)
        {
            if (dataFile == null)
            {
                return null;
            }
            SpectrumXProxy proxy = new SpectrumXProxy();
            proxy.FFTSize = FFTSize;
            proxy.FFTWindow = FFTWindow;
            proxy.Overlap = Overlap;
            proxy.Algorithm = Algorithm;
            proxy.CurrentDataFile = dataFile;
            proxy.Calculate();

            int[] marks = proxy.GetSelectionForUILess(BaseFreqs, ErrorFreqs);
            if (marks == null || marks.Length == 0)
            {
                return null;
            }
            foreach (int mark in marks)
            {
                proxy.Selection.Add(new SelectedFreqNode { ID = 0, Index = mark, Freqency = proxy.GetXData(mark) });
            }
            proxy.CaculateVec();
            ModelParamFileInfo info = proxy.GetParams();
            if (info == null)
            {
                return null;
            }

            string dir = Path.Combine(MAGlobal.ST.ProjectPath, MultiLanguage.GetText(4438));
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            string path = Path.Combine(dir, string.Format("{0:yyyyMMddHHmmss}_{1}{2}", time, index, MAGlobal.ST.MPExt));
            ModelParamFile.Write(path, info);
            info.Name = Path.GetFileNameWithoutExtension(path);
            info.Path = path;
            return info;
        }
    }
}
