/*
 * Checks whether a set of signal models can be accepted for the chosen force type and modal
 * method. Validate picks a checker: MISO, SIMO or MIMO under measured force, NoForceValidate for
 * any other force type. A checker reports failure by throwing ValidationErrorException with
 * localized text. The two checkers here first clear IsError on every signal. They then mark
 * signals that share a measure point, direction and coordinate, and finally require exactly one
 * distinct point on the other side.
 */
namespace MilaRix
{
    using ObdeVio;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// 验证信号是否满足可以添加条件
    /// </summary>
    public class SignalsValidateUtil
    {
		#region 静态方法
        public static void Validate(IEnumerable<SignalModel> signals, PelviFen.ForceType forceType, PelviFen.ModalMethod? method)
        {
            ISignalsValidate validateObj = null;

            // Under measured force, a null method or any method other than the three listed leaves
            // no checker, so nothing is checked.
            if (forceType == PelviFen.ForceType.MEASUER_FORCE)
            {
                switch (method)
                {
                    case PelviFen.ModalMethod.MISO:
                        validateObj = new MultiInSingleOutValidate();
                        break;
                    case PelviFen.ModalMethod.SIMO:
                        validateObj = new SingleInMultiOutValidate();
                        break;
                    case PelviFen.ModalMethod.MIMO:
                        validateObj = new MultiInMultiOutValidate();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                validateObj = new NoForceValidate();
            }

            // With no checker, the signals pass unchanged and their IsError flags are left as they
            // were.
            if (validateObj != null)
            {
                validateObj.Validate(signals);
            }
        }

		#endregion
    }

    /// <summary>
    /// 模态基本验证类
    /// </summary>
    abstract class BaseValidate : ISignalsValidate
    {
        #region 验证方法

        /// <summary>
        /// 验证信号列表,验证方式继承类具体实现
        /// </summary>
        /// <param name="signals">信号列表数据</param>
        public abstract void Validate(IEnumerable<SignalModel> signals);

        /// <summary>
        /// Clears marks from an earlier run, so after a check only the current duplicates stay
        /// flagged; a null list is ignored.
        /// </summary>
        protected void RevertValidateState(IEnumerable<SignalModel> signals)
        {
            if (signals != null)
            {
                foreach (var s in signals)
                {
                    s.IsError = false;
                }
            }
        }

        #endregion
	}

    /// <summary>
    /// SIMO模态验证
    /// </summary>
    class SingleInMultiOutValidate : BaseValidate //单输入多输出
    {
        #region 验证方法

        /// <summary>
        /// SIMO验证
        /// </summary>
        /// <param name="signals">信号列表数据</param>
        public override void Validate(IEnumerable<SignalModel> signals)
        {
            // Flags are reset before the duplicate scan sets IsError on conflicting signals.
            RevertValidateState(signals);

            bool isRepeated = IsRepeated(signals);
            if (isRepeated)
            {
                //具有重复的数据
                throw new ValidationErrorException(ObdeVio.MultiLanguage.GetText(19967));
            }

            //输入测点号必须只有一个不能没有
            int inputCount = signals?.Where(F => F.InputMeasureNumber != int.MinValue).GroupBy(F => F.InputMeasureNumber).Count() ?? 0;
            // The count is the number of distinct input measure numbers, ignoring int.MinValue.
            // Inputs 3, 3 and MinValue give 1 and pass; inputs 3 and 4 give 2 and fail; all
            // MinValue gives 0 and fails.
            if (inputCount != 1)
            {
                //输入测点号必须只有一个且是第一个信号的输入测点号
                throw new ValidationErrorException(ObdeVio.MultiLanguage.GetText(19047));
            }
        }


        /// <summary>
        /// 判断是否相同的输出测点
        /// </summary>
        /// <param name="signals">信号模型集</param>
        /// <returns>是否相同的输出测点，相同返回True,否则返回False</returns>
        private bool IsRepeated(IEnumerable<SignalModel> signals)
        {
            // A null list gets past RevertValidateState but is rejected here.
            if (signals == null)
            {
                throw new ArgumentNullException("signals can not be null!");
            }

            bool flag = false;

            foreach (var itemI in signals)
            {
                // Signals whose output measure number is 0 are left out of the duplicate check.
                if (itemI.OutputMeasureNumber != 0)
                {
                    foreach (var itemJ in signals)
                    {
                        if (itemJ.OutputMeasureNumber != 0)
                        {
                            // Every ordered pair is visited, so each conflict is seen twice; the
                            // loop keeps going after a match so that all duplicates get marked.
                            if (itemI != itemJ)
                            {
                                if (itemI.OutputMeasureNumber == itemJ.OutputMeasureNumber)
                                {
                                    if (itemI.OutputDirection == itemJ.OutputDirection)
                                    {
                                        if (itemI.OutputCoordinate == itemJ.OutputCoordinate)
                                        {
                                            // Two signals on output point 5 with the same
                                            // direction and coordinate are both marked, and the
                                            // method then returns true.
                                            itemI.IsError = true;
                                            itemJ.IsError = true;
                                            flag = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return flag;
        }

        #endregion
    }

    /// <summary>
    /// MISO模态验证
    /// </summary>
    class MultiInSingleOutValidate : BaseValidate //多输入 单输出
    {
        #region 验证方法

        /// <summary>
        /// MISO模态验证
        /// </summary>
        /// <param name="signals">信号集</param>
        public override void Validate(IEnumerable<SignalModel> signals)
        {          
            // Same steps as SIMO with input and output swapped: duplicates are checked on the
            // input side, and the count is taken on the output side.
            RevertValidateState(signals);

            bool isRepeated = IsRepeated(signals);
            if (isRepeated)
            {
                //具有重复的数据
                throw new ValidationErrorException(ObdeVio.MultiLanguage.GetText(19966));
            }

            // The count is the number of distinct output measure numbers, ignoring int.MinValue;
            // exactly one is accepted, so outputs 7 and 7 pass while 7 and 8 fail.
            int outputCount =  signals?.Where(F => F.OutputMeasureNumber != int.MinValue).GroupBy(F => F.OutputMeasureNumber).Count() ?? 0;
            if (outputCount != 1)
            {
                //请输入输出测点号并且是第一个信号的输出测点号
                throw new ValidationErrorException(ObdeVio.MultiLanguage.GetText(19046));
            }
        }

        /// <summary>
        /// 判断是否相同的输入测点
        /// </summary>
        /// <param name="signals">信号模型集</param>
        /// <returns>是否相同的输入测点，相同返回True,否则返回False</returns>
        private bool IsRepeated(IEnumerable<SignalModel> signals)
        {
            if (signals == null)
            {
                throw new ArgumentNullException("signals can not be null!");
            }

            bool flag = false;

            foreach (var itemI in signals)
            {
                // Input measure number 0 excludes a signal from the duplicate check, while the
                // count above excludes only int.MinValue.
                if (itemI.InputMeasureNumber != 0)
                {
                    foreach (var itemJ in signals)
                    {
                        if (itemJ.InputMeasureNumber != 0)
                        {
                            if (itemI != itemJ)
                            {
                                if (itemI.InputMeasureNumber == itemJ.InputMeasureNumber)
                                {
                                    if (itemI.InputDirection == itemJ.InputDirection)
                                    {
                                        if (itemI.InputCoordinate == itemJ.InputCoordinate)
                                        {
                                            itemI.IsError = true;
                                            itemJ.IsError = true;
                                            flag = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return flag;
        }

        #endregion
    }
}
