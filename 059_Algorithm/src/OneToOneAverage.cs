namespace Algorithm
{
    class OneToOneAverage
    {
        private AVERAGE_TYPE m_type;
        private int m_navemax;      // averaging の最大値
        private int m_navecum;      // 累積回数
        private float m_fexp;       // exponent 係数
        private float m_fave;       // 結果値

        public void SetParams(AVERAGE_TYPE avetype, int navemax = 0, float fexp = 2.0f)
        {
            m_type = avetype;
            m_navemax = navemax;

            if( fexp < 1.0f )
            {
                m_fexp = 2.0f;
            }
            else
            {
                m_fexp = fexp;
            }

            // 内部変数リセット
            Reset();
        }

        // 平均値計算
        public float CalcAve(float fdata)
        {
            // 累積開始時は結果値をクリア
            if( m_navecum == 1 )
            {
                m_fave = 0.0f;
            }

            switch( m_type )
            {
                case AVERAGE_TYPE.AVERAGE_MODE_NONE:
                    m_fave = fdata;
                    break;

                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    m_fave += (fdata - m_fave) / m_navecum;
                    break;

                case AVERAGE_TYPE.AVERAGE_MODE_EXPONENT:
                    m_fave += (fdata - m_fave) / m_fexp;
                    break;

                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    if( m_fave < fdata )
                    {
                        m_fave = fdata;
                    }
                    break;

                default:
                    m_fave = fdata;
                    break;
            }

            // 累積回数インクリメント
            m_navecum++;

#if true // テスト的に処理追加
            if( m_navemax > 0 )
            {
                if( m_navecum > m_navemax )
                {
                    m_navecum = 1;
                }
            }
#endif

            return m_fave;
        }

        public void Reset()
        {
            m_navecum = 1;
            m_fave = 0.0f;
        }
    }
}
