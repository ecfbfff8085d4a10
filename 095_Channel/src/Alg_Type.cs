namespace Channel
{
    //算法类型(DHAlgorithm.m_AlgorithmType)，取值与Algorithm.TimeDefine中的算法ID相同
    public enum Alg_Type
    {
        CAN_TYPE = Algorithm.TimeDefine.CAN_ALGORITHM
    }
}
