/*
 * Defines the multiple-input single-output experiment method with three frequency-domain
 * recognition methods. ValidateFile accepts a file only when no two input channels share a test
 * number and direction, and all output channels belong to exactly one output test node. Failures
 * flag the file, and for duplicates also the clashing channels, and set a localized error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Algorithm;
using AnalysisInterface;
using ObdeVio;

namespace ModalAnalysis
{
    public class MISO : ExperimentMethod
    {

        protected override void Initialization()
        {
            // Method is assigned before the base initialization runs.
            this.Method = ZalneBex.ModalMethod.MISO;
            base.Initialization();
            this.recognizeMethods.Add(new PeakFD());
            this.recognizeMethods.Add(new NyquistFD());
            this.recognizeMethods.Add(new PronyFD());
        }

        public override bool ValidateFile(DataFileInfo datafile)
        {
            // The duplicate check runs first, and its error text is kept when it fails.
            if (!this.ValidateRepeated(datafile))
            {
                return false;
            }
            if (datafile != null && datafile.Tunnels != null && this.GetOutputTestNodeCount(datafile.Tunnels) != 1)
            {
                datafile.ValidateError = true;
                datafile.ValidateErrorText = ObdeVio.MultiLanguage.GetText(19046);
                return false;    
            }
            return true;
        }
        /// <summary>
        /// 验证是否重复
        /// </summary>
        private bool ValidateRepeated(DataFileInfo datafile)
        {
            bool result = true;
            if (datafile != null && datafile.Tunnels != null)
            {
                foreach(Tunnel tunnel1 in datafile.Tunnels)
                {
                    if(tunnel1.InputTestNumber != 0)
                    {
                        foreach (Tunnel tunnel2 in datafile.Tunnels)
                        {
                            if (tunnel2.InputTestNumber == 0) continue;
                            if (tunnel1 != tunnel2
                                && tunnel1.InputTestNumber == tunnel2.InputTestNumber
                                && tunnel1.InputDirection == tunnel2.InputDirection)
                            {
                                tunnel1.ValidateError = true;
                                tunnel2.ValidateError = true;
                                result = false;
                            }
                        }
                    }
                }
            }
            if (result == false)
            {
                datafile.ValidateError = true;
                datafile.ValidateErrorText = ObdeVio.MultiLanguage.GetText(19044);
            }
            return result;
        }

        /// <summary>
        /// Counts distinct output test numbers, ignoring int.MinValue; numbers 3, 3, 5 and
        /// int.MinValue give 2, which fails the single-node rule.
        /// </summary>
        private int GetOutputTestNodeCount(IList<Tunnel> tunnels)
        {
            if (tunnels == null)
            {
                return 0;
            }
            var infos = from F in tunnels where F.OutputTestNumber != int.MinValue group F by F.OutputTestNumber;
            return infos.Count();
        }

    }
}
