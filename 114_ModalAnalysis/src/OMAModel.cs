/*
 * Specializes BaseModel with a single OMA experiment method, signal type 1 and files read from a
 * folder under the project path. Validation first rejects non-reference tunnels that repeat a test
 * number and direction. It then groups tunnels by BatNo and checks the references and group sizes,
 * stopping at the first failing rule. Each failure sets the file's error flag and a localized
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using FenbeVel;
using MainController;
using Project;
using System.Windows;
using System.IO;

namespace ModalAnalysis
{
    public class OMAModel : BaseModel
    {
        /// <summary>
        /// Runs from the base constructor; the single OMA method becomes the default, and
        /// HasExperimentMethods is set false.
        /// </summary>
        protected override void Initialization()
        {
            base.Initialization();
            defaultMethod = new OMA();
            experimentMethods.Add(defaultMethod);
            HasExperimentMethods = false;
        }

        /// <summary>
        /// Does nothing until a project path is known. The directory and extension must be set
        /// before base.Load reads the files.
        /// </summary>
        public override void Load()
        {
            if (MAGlobal.ST.ProjectPath != null)
            {
                DataFile.DirectoryPath = Path.Combine(MAGlobal.ST.ProjectPath, MultiLanguage.GetText(4438));
                DataFile.Extension = MAGlobal.ST.OMAExt;
                LoadTreeData();
                base.Load();
            }
        }

        public override bool CanValidateFile
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A file with no tunnels returns false without an error text of its own. Otherwise the
        /// rules are checked in order, and the first one broken sets the file's error state and
        /// message.
        /// </summary>
        public override bool ValidateFile(DataFileInfo datafile)
        {
            if (!ValidateRepeated(datafile))
            {
                return false;
            }
            if (datafile != null && datafile.Tunnels != null && datafile.Tunnels.Count > 0)
            {
                var gr = datafile.Tunnels.GroupBy(f => f.BatNo).Select(g => g).ToList();
                if (gr != null && gr.Count() > 0)
                {
                    // Fails when any BatNo group has no reference tunnel.
                    if (gr.Exists(F => F.Count(R => R.IsRefer == true) == 0))
                    {
                        datafile.ValidateError = true;
                        datafile.ValidateErrorText = MultiLanguage.GetText(19531);
                        return false;
                    }
                    else
                    {
                        // The first group's reference is the template: every group must have
                        // exactly one reference with the same TestNumber and Direction. For
                        // example, references (3, 1) in BatNo 1 and (3, 2) in BatNo 2 fail this
                        // rule.
                        var referSignal = gr[0].FirstOrDefault(F => F.IsRefer == true);
                        var result = gr.All(F => F.Count(R => R.IsRefer == true) == 1
                                                 && F.FirstOrDefault(R => R.IsRefer == true).TestNumber == referSignal.TestNumber
                                                 && F.FirstOrDefault(R => R.IsRefer == true).Direction == referSignal.Direction);

                        if (!result)
                        {
                            datafile.ValidateError = true;
                            datafile.ValidateErrorText = MultiLanguage.GetText(19409);
                            return false;
                        }

                        // No non-reference tunnel in any group may share the template reference's
                        // TestNumber and Direction.
                        result = gr.All(F => F.Where(R => R.IsRefer == false).FirstOrDefault(R => R.TestNumber == referSignal.TestNumber && R.Direction == referSignal.Direction) == null);

                        if (!result)
                        {
                            datafile.ValidateError = true;
                            datafile.ValidateErrorText = MultiLanguage.GetText(19537);
                            return false;
                        }

                        // With one reference per group already required, a size above one means
                        // each group has at least one other tunnel.
                        result = gr.All(F => F.Count() > 1);
                        if (!result)
                        {
                            datafile.ValidateError = true;
                            datafile.ValidateErrorText = MultiLanguage.GetText(19532);
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares every pair of non-reference tunnels across the whole file, not per group, and
        /// flags both tunnels of each clash. For example, two responses both at test 5, direction 2
        /// are both marked, even when their BatNo differs.
        /// </summary>
        private bool ValidateRepeated(DataFileInfo datafile)
        {
            bool result = true;
            if (datafile != null && datafile.Tunnels != null)
            {
                foreach (Tunnel item in datafile.Tunnels)
                {
                    if (item.IsRefer != true)
                    {
                        foreach (Tunnel subItem in datafile.Tunnels)
                        {
                            if (subItem.IsRefer != true && item != subItem && item.TestNumber == subItem.TestNumber && item.Direction == subItem.Direction)
                            {
                                item.ValidateError = true;
                                subItem.ValidateError = true;
                                result = false;
                            }
                        }
                    }
                }
            }
            if (!result)
            {
                datafile.ValidateError = true;
                datafile.ValidateErrorText = MultiLanguage.GetText(19044);
            }
            return result;
        }

        private bool ValidateReferCount(IList<BaseTunnel> tunnels)
        {
            return tunnels.Count < 2;
        }
        protected override int SignalType
        {
            get
            {
                return 1;
            }
        }
    }

}
