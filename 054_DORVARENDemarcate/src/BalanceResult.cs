/*
 * Holds one signal's balance attempt; a new instance has an empty id, a zero previous value,
 * Completed set and no retries.
 */
using DH.Xml;

namespace DORVAREN.Demarcate
{
    //热电偶平衡测试和温度接口参数
    internal class BalanceResult
    {

        public string SignalId;
        public float PreviousValue;
        public bool Completed;
        public int RetryCount;   //重试次数

        public BalanceResult()
        {
            SignalId = string.Empty;
            PreviousValue = 0.0f;
            Completed = true;
            RetryCount = 0;
        }
    }
}
