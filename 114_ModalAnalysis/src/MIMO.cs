/*
 * Checks that a data file's tunnels form a complete multi-input, multi-output layout. ValidateFile
 * first calls ValidateRepeated, which flags tunnels that share the same input and output test
 * numbers and directions. It then groups the tunnels by input test number and direction and
 * requires every group to list the same set of outputs. Any failure sets the file's ValidateError
 * flag and a localized message, while a null file or tunnel list passes.
 */
using System;
using System.Linq;

using ZalneBex;
using ObdeVio;

namespace ModalAnalysis
{
    public class MIMO : ExperimentMethod
    {
        protected override void Initialization()
        {
            this.Method = ModalMethod.MIMO;
            base.Initialization();
        }

        public override bool ValidateFile(DataFileInfo datafile)
        {
            if (this.ValidateRepeated(datafile) == false)
            {
                return false;
            }

            if (datafile == null || datafile.Tunnels == null)
            {
                return true;
            }

            var groupResult =
                datafile.Tunnels
                        .GroupBy(f => new
                        {
                            f.InputTestNumber,
                            f.InputDirection
                        })
                        .Select(g => g)
                        .ToList();

            // An empty tunnel list gives no groups and fails here, instead of passing the All
            // check below with nothing to test.
            if (groupResult.Count < 1)
            {
                this.ValidateError(datafile);
                return false;
            }

            // Every group is compared with the first one: it must have the same count, and each of
            // its outputs must match exactly one output there. Inputs A and B that both have
            // outputs {1X, 2X} pass, but B with {1X, 3X} fails because 3X has no match. Duplicates
            // inside a group are left to ValidateRepeated, since B with {1X, 1X} against {1X, 2X}
            // passes this check.
            var result = groupResult.All(F =>
                   F.Count() == groupResult[0].Count()
                   &&
                   F.All(R => groupResult[0].Count(E => E.OutputTestNumber == R.OutputTestNumber
                                                     && E.OutputDirection == R.OutputDirection) == 1));

            if (!result)
            {
                this.ValidateError(datafile);
            }

            return result;
        }

        private void ValidateError(DataFileInfo datafile)
        {
            datafile.ValidateError = true;
            datafile.ValidateErrorText = MultiLanguage.GetText(19408);
        }

        private bool ValidateRepeated(DataFileInfo datafile)
        {
            var result = true;

            if (datafile != null && datafile.Tunnels != null)
            {
                foreach (Tunnel t in datafile.Tunnels)
                {
                    // Tunnels whose input and output test numbers are both zero are left out on
                    // both sides of the comparison.
                    if (t.OutputTestNumber == 0 && t.InputTestNumber == 0)
                    {
                        continue;
                    }

                    // Every ordered pair is compared, so each duplicate pair is found twice.
                    // Setting the flags a second time changes nothing, and both tunnels of the
                    // pair end up marked.
                    foreach (Tunnel t1 in datafile.Tunnels)
                    {
                        if (t1.OutputTestNumber == 0 && t1.InputTestNumber == 0)
                        {
                            continue;
                        }

                        if (t == t1)
                        {
                            continue;
                        }

                        if (t.InputTestNumber == t1.InputTestNumber
                            && t.InputDirection == t1.InputDirection
                            && t.OutputTestNumber == t1.OutputTestNumber
                            && t.OutputDirection == t1.OutputDirection)
                        {
                            t.ValidateError = true;
                            t1.ValidateError = true;
                            result = false;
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
    }
}
