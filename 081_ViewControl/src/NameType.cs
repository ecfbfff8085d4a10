using DisplayCommon;

namespace ViewControl {
    /// <summary>Name欄に記述する文字列の種類</summary>
    public enum NameType {
        /// <summary>チャンネル名のみ。</summary>
        ChannelName = 0,
        /// <summary>チャンネル名、:、補足説明</summary>
        ChannelDetail = 1,
        sname = ChannelName,
    }
}
