namespace Channel
{
    //绝对时间的来源(GetValueTime的nAbType)：0为相对时间，1为GPS时间，2为计算机时间(同导出的时间类型)
    public enum ANALYSISABTIME_TYPE
    {
        ANALYSISABTIME_GPS = 1,
        ANALYSISABTIME_PC = 2
    }
}
