namespace Channel
{
    //通道类型的另一种写法，取值与CHANNEL_STYLE相同
    public enum ChannelStyle
    {
        Channel_Analog = CHANNEL_STYLE.ANALOG_CHANNEL_STYLE,
        CHL_CAN_STYLE = CHANNEL_STYLE.CAN_CHANNEL_STYLE
    }
}
