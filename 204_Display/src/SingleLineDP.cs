namespace Display
{
    /// <summary>
    /// 单线的坐标缩放、编辑处理接口
    /// </summary>
    public interface SingleLineDP
    {
        bool YCoordBlowUp();
        bool YCoordCompress();
        bool XCoordBlowUp();
        bool XCoordCompress();
        bool LocalZoom(int nBeginPos, int nEndPos);
        ChatMaxMinEventArgs GetXZoomMinMax(int nBeginPos, int nEndPos);
        bool EditXCoordMaxMin(double dbMax, double dbMin);
        bool EditXCoordMaxMin(ChatMaxMinEventArgs args);
        bool EditYellowLinePos(int nIntantIndex, double Pos, bool bFire);
    }
}
