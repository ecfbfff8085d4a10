/*
 * Tags a UDP channel entry by its source kind. ReadUDPSignalInfo marks virtual channels with
 * VIRCHN.
 */
namespace Algorithm
{
    /// <summary>
    /// UDP通道信息类型
    /// </summary>
    public enum SignalInfoType
    {
        DH5953H = 0,
        DH8306C = 1,
        DH8303 = 2,
        VIRCHN = 3,
        NotDH5953H = 4,
    }
}
