/*
 * Holds shared modal-model state in one lazily created instance reached through ST. That state
 * covers source frequency and response arrays, order and test-node counts, block size, data
 * positions, validation thresholds, and result dictionaries keyed by string. Reset clears most of
 * the data and then reloads the four validation thresholds from the ModelValidationParam
 * application setting.
 */
using System;
using System.Collections.Generic;
using ZalneBex;
using Algorithm;

namespace ModalAnalysis
{
    public class ModelData
    {
        #region Fields 
        private static ModelData singleton;
        /// <summary>
        /// Created on first read; after that, every caller shares this one instance.
        /// </summary>
        internal static ModelData ST
        {
            get
            {
                if (singleton == null)
                    singleton = new ModelData();
                return singleton;
            }
        }
        /// <summary>
        /// Created with the instance and never reassigned, so ModelST always returns the same
        /// MDModel.
        /// </summary>
        private MDModel mdm = new MDModel();
        #endregion

        #region properties
        internal MDModel ModelST
        {
            get
            {
                return mdm;
            }
        }
        internal int OrderCount { get; set; }

        internal int OrderUplimit { get; set; }

        internal double[] PeakInfo { get; set; }

        internal double[] SourceXData { get; set; }

        internal dcomplex[] SourceYData { get; set; }

        internal double[] SourceXDataShap { get; set; }

        internal int InputTestNodeCount { get; set; } 

        internal int OutputTestNodeCount { get; set; }

        internal int BlockSize { get; set; } 

        internal DataPosition Dataposition { get; set; }

        internal double ValidationFreq { get; set; }

        internal double ValidationDump { get; set; }

        internal double ValidationGene { get; set; }

        internal double ValidationMaxDump { get; set; }

        internal int ModeTopPointCount { get; set; }

        internal DataPosition CalDataPosition { get; set; }
        #endregion

        #region 数据整理

        internal Dictionary<string, dcomplex[]> SourceOutputData;
        internal Dictionary<string, dcomplex[]> VecData;
        internal Dictionary<string, double[]> ModalMData;
        internal Dictionary<string, double[]> ModalKData;
        internal Dictionary<string, string[]> OutputSerial;
        internal Dictionary<string, dcomplex[]> FitData;
        internal Dictionary<string, double[]> SAC;
        #endregion

        /// <summary>
        /// Leaves PeakInfo, SourceXDataShap, ModeTopPointCount, CalDataPosition, OutputSerial and
        /// SAC untouched, so callers must clear those themselves if needed.
        /// </summary>
        internal void Reset()
        {
            this.SourceXData = null;
            this.SourceYData = null;
            this.BlockSize = 0;
            this.OrderCount = 0;
            this.OrderUplimit = 0;
            this.InputTestNodeCount = 0;
            this.OutputTestNodeCount = 0;
            this.Dataposition = default(DataPosition);
            this.SourceOutputData = null;
            this.VecData = null;
            this.ModalMData = null;
            this.ModalKData = null;
            this.FitData = null;

            // The setting must hold exactly four comma-separated values; with three, such as
            // "1,2,3", the method returns and the old thresholds are kept.
            string[] param = ObdeVio.AppCfg.Setting["ModelValidationParam"].Split(new char[] { ',' });
            if (param == null || param.Length != 4)
                return;
            double i = 0d;
            // When a value fails to parse, TryParse writes 0 into i, so that threshold becomes 0
            // and does not keep the previous entry's value.
            double.TryParse(param[0], out i);
            // Writes go through ST rather than this, so they always land on the shared instance.
            ST.ValidationFreq = i;
            double.TryParse(param[1], out i);
            ST.ValidationDump = i;
            double.TryParse(param[2], out i);
            ST.ValidationGene = i;
            double.TryParse(param[3], out i);
            ST.ValidationMaxDump = i;
        }
    }

}
