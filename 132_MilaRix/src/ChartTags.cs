// The chart command and query numbers that MultiChartControl's files send under their own holder
// names; each is the number of OPERATE_ID / QUERY_ID (Display) that does the same.
namespace Display
{
    public enum CmdTag
    {
        EM_RegetDealData = OPERATE_ID.OPERATE_GET_ORIGIN_DATA,
    }

    public enum QueryTag
    {
        EM_Query_SelectedSignal = QUERY_ID.OPERATE_QUERY_SIGNAL,
    }
}
