using DisplayCommon;

namespace ViewControl {
    /// <summary>線の種類</summary>
    public enum LineType {
        /// <summary>取得していない状態</summary>
        Non = -1,
        /// <summary>全データ</summary>
        AllData = 0,
        /// <summary>計算で求めた平均値などのデータ</summary>
        GetValueData = 1,
        /// <summary>
        /// リニア化したデータ。X軸が線形軸でデータ数分の長さのデータ。
        /// 合計、近似値、目立った箇所データ、同一条件区画データ、比較データ
        /// </summary>
        SerialData = 2,
        RealData = AllData,
    }
}
