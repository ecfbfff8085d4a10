namespace Algorithm
{
    /// <summary>
    /// 算法类型(CreateDHAlgorithm的类型)，值为TimeDefine中的算法ID
    /// </summary>
    public enum DHTYPE
    {
        DHDA_ALG_WIFIFILTER = TimeDefine.WIFI_ALGORITHM,
    }
}
