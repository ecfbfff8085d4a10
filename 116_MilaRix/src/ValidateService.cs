// 缺失的数据校验服务，按调用方(ModalDataViewModel)所用成员写出
using System.Collections.Generic;
using PelviFen;

namespace MilaRix
{
    /// <summary>
    /// 按力锤类型与模态方法校验模态数据中的信号；不通过时抛出 ValidationErrorException
    /// </summary>
    public class ValidateService
    {
        public void Validate(ForceType forceType, ModalMethod? method, IEnumerable<SignalModel> signals)
        {
            SignalsValidateUtil.Validate(signals, forceType, method);
        }
    }
}
