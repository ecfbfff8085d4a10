// 缺失的两种校验，按调用方(SignalsValidateUtil)写出，规则同其旁的 SIMO、MISO 校验
using System;
using System.Collections.Generic;
using System.Linq;

namespace MilaRix
{
    /// <summary>
    /// MIMO模态验证：输入、输出测点都可有多个，但同一输入点到同一输出点的传递函数只能有一条
    /// </summary>
    class MultiInMultiOutValidate : BaseValidate //多输入 多输出
    {
        public override void Validate(IEnumerable<SignalModel> signals)
        {
            RevertValidateState(signals);
            if (MarkRepeated(signals, s => Tuple.Create(s.InputMeasureNumber, s.InputDirection, s.InputCoordinate, s.OutputMeasureNumber, s.OutputDirection, s.OutputCoordinate),
                s => s.InputMeasureNumber != 0 && s.OutputMeasureNumber != 0))
            {
                //具有重复的数据(同 SIMO 的提示)
                throw new ValidationErrorException(ObdeVio.MultiLanguage.GetText(19967));
            }
        }

        /// <summary>
        /// 键相同的信号都标为 IsError；有重复时返回 true
        /// </summary>
        internal static bool MarkRepeated<TKey>(IEnumerable<SignalModel> signals, Func<SignalModel, TKey> key, Func<SignalModel, bool> counted)
        {
            if (signals == null)
            {
                throw new ArgumentNullException("signals can not be null!");
            }
            bool flag = false;
            foreach (var group in signals.Where(counted).GroupBy(key).Where(g => g.Count() > 1))
            {
                foreach (var s in group)
                {
                    s.IsError = true;
                }
                flag = true;
            }
            return flag;
        }
    }

    /// <summary>
    /// 无力锤(时域数据)验证：同一响应点的同一方向只能有一个信号
    /// </summary>
    class NoForceValidate : BaseValidate
    {
        public override void Validate(IEnumerable<SignalModel> signals)
        {
            RevertValidateState(signals);
            if (MultiInMultiOutValidate.MarkRepeated(signals, s => Tuple.Create(s.MeasureNumber, s.Direction, s.Coordinate), s => s.MeasureNumber != 0))
            {
                //具有重复的数据
                throw new ValidationErrorException(ObdeVio.MultiLanguage.GetText(19967));
            }
        }
    }
}
