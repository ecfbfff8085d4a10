/*
 * Experiment method for single-input, multiple-output data. It sets its modal method, runs the
 * base setup and adds the Peak, Nyquist and Prony recognize methods. ValidateFile rejects a data
 * file when two output channels share a test number and direction, or when its channels name other
 * than exactly one distinct input test number. On rejection it flags the file and stores a
 * localized error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;

namespace ModalAnalysis
{
    /// <summary>
    /// 使用于 单输入多输出(single-input and multiple-outputs)
    /// </summary>
    public class SIMO : ExperimentMethod
    {
        protected override void Initialization()
        {
            Method = ZalneBex.ModalMethod.SIMO;

            base.Initialization();

            this.recognizeMethods.Add(new PeakFD());
            this.recognizeMethods.Add(new NyquistFD());
            this.recognizeMethods.Add(new PronyFD());
        }

        public override bool ValidateFile(DataFileInfo datafile)
        {
            // 重复测试节点
            if(!ValidateRepeated(datafile))
            {
                return false;
            }

            // 验证单输入
            if (datafile != null && datafile.Tunnels != null &&
                GetInputTestNodeCount(datafile.Tunnels) != 1)
            {
                datafile.ValidateError = true;
                datafile.ValidateErrorText = MultiLanguage.GetText(19047);
                return false;
            }

            return true;
        }

        private bool ValidateRepeated(DataFileInfo datafile)
        {
            bool valid = true;

            if (datafile != null && datafile.Tunnels != null)
            {
                foreach (Tunnel unit1 in datafile.Tunnels)
                {
                    if (unit1.OutputTestNumber != 0)
                    {
                        foreach (Tunnel unit2 in datafile.Tunnels)
                        {
                            if (unit2.OutputTestNumber != 0 &&
                                !object.ReferenceEquals(unit1, unit2) &&
                                unit1.OutputTestNumber == unit2.OutputTestNumber
                                && unit1.OutputDirection == unit2.OutputDirection)
                            {
                                unit1.ValidateError = true;
                                unit2.ValidateError = true;

                                valid = false;
                            }
                        }
                    }
                }
            }

            // valid can only become false inside the null checks above, so datafile is non-null
            // here.
            if (!valid)
            {
                datafile.ValidateError = true;
                datafile.ValidateErrorText = MultiLanguage.GetText(19044);
            }

            return valid;
        }

        /// <summary>
        /// 获取不重复的输入测试点数量
        /// </summary>
        private int GetInputTestNodeCount(IList<Tunnel> tunnels)
        {
            if (tunnels == null)
            {
                return 0;
            }

            var q = from F in tunnels
                    where (F.InputTestNumber != int.MinValue)
                    group F by F.InputTestNumber;

            return q.Count();
        }
    }
}
