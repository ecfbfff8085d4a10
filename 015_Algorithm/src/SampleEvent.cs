/*
 * Holds one recorded event as public fields, stores it as attributes of an XML element and reads
 * it back, and formats it as one display line. Save leaves out several attributes when the field
 * still has its constructor default, and Load changes only the fields whose attribute is present,
 * so a saved element reads back exactly only into a new instance. GetChatShowString takes a base
 * time and adds a sample offset divided by the sample frequency as seconds. It then picks the text
 * by event type and by the start or manual flag, with labels looked up by number in
 * ObdeVio.MultiLanguage.
 */
using System;
using System.Xml;

namespace Algorithm
{
    public class SampleEvent
    {
        /// <summary>
        /// Public so callers can create or find the element that Save and Load work on; the other
        /// XML_ names are private attribute names inside that element.
        /// </summary>
        public const string XML_SAMPLEEVENT = "SampleEvent";
        /// <summary>
        /// These attribute names are the keys in saved XML, so renaming one means Load no longer
        /// finds values in files written under the old name.
        /// </summary>
        const string XML_EVENTTYPE = "EventType";
        const string XML_MANUAL = "Manual";
        const string XML_START = "Start";
        const string XML_DATATIME1 = "DateTime1";
        const string XML_SHOWTIME  = "ShowTime";
        const string XML_SAMPLEFREQ = "SampleFreq";
        const string XML_EVENTPOS = "EventPos";
        const string XML_STREVENT = "strEvent";
        const string XML_INSTANTINDEX = "InstantIndex";
        const string XML_SUPPERADD = "SupperAdd";
        const string XML_SUPPERADDTIME = "SupperAddTime";
        const string XML_SUPPERADDPOS = "SupperAddPos";
        const string XML_SURVEYINDEX = "SurveyIndex";

        /// <summary>
        /// Type codes kept in m_nEventType and written by Save as plain integers, so changing a
        /// value changes how existing saved elements are read. No constant uses 2, and
        /// VALROLOR_TRIG_EVENT has no case of its own in GetChatShowString, so both fall to its
        /// default branch.
        /// </summary>
        public const int BASIC_EVENT			= 0;
        public const int STORE_EVENT			= 1;
        public const int TRIGGER_EVENT		= 3;
        public const int REMARK_EVENT			= 4;
        public const int VALROLOR_TRIG_EVENT			= 5;
        public const int VALROLOR_CONTINUE_EVENT		= 6;
        public const int VALROLOR_SURVEY_SNAP_EVENT	= 7;
        public const int VALROLOR_SURVEY_CONTINUE_EVENT	= 8;
        public const int VALROLOR_JUMP_EVENT			= 9;
        public const int VALROLOR_SURVEY_JUMP_EVENT	= 10;
        public const int VALROLOR_CONTINUE_JUMP_EVENT =  11;
        public const int VALROLOR_SURVEY_CONTINUE_JUMP_EVENT = 12;
        public const int VALROLOR_ZERO_EVENT			= 13;
        public const int VALROLOR_STORE_EVENT			= 14;
        public const int VALROLOR_HIGH_STORE_EVENT	= 15;
        public const int HAND_VALROLOR_TRIG_EVENT		= 16;
        public const int HAND_VALROLOR_CONTINUE_EVENT	= 17;
        public const int HAND_VALROLOR_SURVEY_SNAP_EVENT = 18;
        public const int HAND_VALROLOR_SURVEY_CONTINUE_EVENT = 19;
        public const int HAND_VALROLOR_JUMP_EVENT		= 20;
        public const int HAND_VALROLOR_SURVEY_JUMP_EVENT = 21;
        public const int HAND_VALROLOR_CONTINUE_JUMP_EVENT = 22;
        public const int HAND_VALROLOR_SURVEY_CONTINUE_JUMP_EVENT = 23;
        public const int HAND_VALROLOR_ZERO_EVENT				= 24;
        public const int HAND_VALROLOR_STORE_EVENT				= 25;
        public const int HAND_VALROLOR_HIGH_STORE_EVENT			= 26;
        public const int HAND_VALROLOR_SURVEY_EVENT				= 27;
        public const int VALROLOR_SURVEY_EVENT				= 28;
        /// <summary>
        /// Chooses the branch in GetChatShowString; Save omits it when it equals STORE_EVENT, the
        /// value the constructor sets.
        /// </summary>
        public int m_nEventType;
        /// <summary>
        /// Only HAND_VALROLOR_TRIG_EVENT and HAND_VALROLOR_SURVEY_SNAP_EVENT read this flag when
        /// formatting; most other types use m_bStart to choose between a pair of labels.
        /// </summary>
        public bool m_bManual;
        public bool m_bStart;
        /// <summary>
        /// Base time for events without SupperAdd data; the position, turned into seconds, is added
        /// to it.
        /// </summary>
        public DateTime m_DateTime;
        /// <summary>
        /// Positions are divided by this value to get seconds, so a position of 500 at 1000 gives
        /// 0.5 s.
        /// </summary>
        public float	m_fltSampleFreq;
        public int		m_nInstantIndex;
        /// <summary>
        /// Position counted in the same units that m_fltSampleFreq measures per second.
        /// </summary>
        public long	m_nEventPos;
        public string	m_strEvent;
        /// <summary>
        /// When true, m_lSupperAddTime (a DateTime.ToBinary value) and m_lSupperAddPos replace
        /// m_DateTime and the zero point of the position in GetChatShowString; Save writes these
        /// three only in that case.
        /// </summary>
        public bool m_bExistSupperAdd;
        public long m_lSupperAddTime;
        public long m_lSupperAddPos;
        /// <summary>
        /// Printed only by the two survey start/stop cases in GetChatShowString; saved only when
        /// nonzero.
        /// </summary>
        public int m_SurveyIndex;

        /// <summary>
        /// All other fields keep the C# defaults (false, 0, null, DateTime.MinValue), which match
        /// the values Save leaves out.
        /// </summary>
        public SampleEvent()
        {
            m_nEventType = STORE_EVENT;
        }

        /// <summary>
        /// Sets attributes on node without removing any. If node already has attributes from an
        /// earlier Save, those for fields now at their default stay as they were.
        /// </summary>
        public void Save( XmlElement node )
        {
            if( m_nEventType != SampleEvent.STORE_EVENT )
                node.SetAttribute( XML_EVENTTYPE, m_nEventType.ToString() );
            if( m_bManual )
                node.SetAttribute( XML_MANUAL, m_bManual.ToString() );
            if( m_bStart )
                node.SetAttribute( XML_START, m_bStart.ToString() );
            // ToBinary keeps the DateTimeKind in the number, and Load restores it with
            // DateTime.FromBinary.
            node.SetAttribute( XML_DATATIME1, m_DateTime.ToBinary().ToString() );
            // Both this ToString and the float.TryParse in Load use the current culture for the
            // decimal separator.
            node.SetAttribute( XML_SAMPLEFREQ, m_fltSampleFreq.ToString() );
            node.SetAttribute( XML_EVENTPOS, m_nEventPos.ToString() );
            node.SetAttribute( XML_STREVENT, m_strEvent );
            // Zero is left out; Load then keeps the field at its default of zero.
            if( m_nInstantIndex != 0 )
                node.SetAttribute( XML_INSTANTINDEX, m_nInstantIndex.ToString() );
            // Written as a group so Load can rebuild the alternate base time and position
            // together.
            if( m_bExistSupperAdd )
            {
                node.SetAttribute( XML_SUPPERADD, m_bExistSupperAdd.ToString() );
                node.SetAttribute( XML_SUPPERADDPOS, m_lSupperAddPos.ToString() );
                node.SetAttribute( XML_SUPPERADDTIME, m_lSupperAddTime.ToString() );
            }
            if( m_SurveyIndex != 0 )
                node.SetAttribute( XML_SURVEYINDEX, m_SurveyIndex.ToString() );
        }
        /// <summary>
        /// MemberwiseClone copies each field. All fields are value types or immutable strings, so
        /// later changes to the copy do not affect the original.
        /// </summary>
        public SampleEvent Clone()
        {
            SampleEvent e = MemberwiseClone() as SampleEvent;
            return e;
        }
        /// <summary>
        /// Node must be an element so that Attributes is not null. A missing attribute leaves its
        /// field unchanged. A present but unparsable one makes TryParse set the field to 0 or
        /// false.
        /// </summary>
        public void Load(XmlNode node)
        {
            XmlNode attr = node.Attributes.GetNamedItem(XML_EVENTTYPE);
            if (attr != null)
                int.TryParse(attr.InnerText, out m_nEventType);

            attr = node.Attributes.GetNamedItem(XML_MANUAL);
            if (attr != null)
                bool.TryParse(attr.InnerText, out m_bManual);

            attr = node.Attributes.GetNamedItem(XML_START);
            if (attr != null)
                bool.TryParse(attr.InnerText, out m_bStart);

            // If the number does not parse, lTime is 0 and FromBinary(0) gives DateTime.MinValue.
            attr = node.Attributes.GetNamedItem(XML_DATATIME1);
            if (attr != null)
            {
                long lTime;
                long.TryParse(attr.InnerText, out lTime);
                m_DateTime = DateTime.FromBinary(lTime);
            }

            attr = node.Attributes.GetNamedItem(XML_SAMPLEFREQ);
            if (attr != null)
                float.TryParse(attr.InnerText, out m_fltSampleFreq);

            attr = node.Attributes.GetNamedItem(XML_EVENTPOS);
            if (attr != null)
                long.TryParse(attr.InnerText, out m_nEventPos);

            // Taken as is, with no parsing; it is shown as the trailing text of most display
            // lines.
            attr = node.Attributes.GetNamedItem(XML_STREVENT);
            if (attr != null)
                m_strEvent = attr.InnerText;

            attr = node.Attributes.GetNamedItem(XML_INSTANTINDEX);
            if (attr != null)
                int.TryParse(attr.InnerText, out m_nInstantIndex);

            // Read separately from the position and time attributes, so an element with only this
            // attribute leaves m_lSupperAddPos and m_lSupperAddTime as they were.
            attr = node.Attributes.GetNamedItem(XML_SUPPERADD);
            if (attr != null)
                bool.TryParse(attr.InnerText, out m_bExistSupperAdd);

            attr = node.Attributes.GetNamedItem(XML_SUPPERADDPOS);
            if (attr != null)
                long.TryParse(attr.InnerText, out m_lSupperAddPos);

            attr = node.Attributes.GetNamedItem(XML_SUPPERADDTIME);
            if (attr != null)
                long.TryParse(attr.InnerText, out m_lSupperAddTime);

            attr = node.Attributes.GetNamedItem(XML_SURVEYINDEX);
            if (attr != null)
                int.TryParse(attr.InnerText, out m_SurveyIndex);
        }

        /// <summary>
        /// Builds one line of the form time, colon, label or text. Every branch except BASIC_EVENT
        /// shows the base time plus lPos / m_fltSampleFreq seconds. The label number or literal
        /// depends on m_nEventType and on m_bStart or m_bManual.
        /// </summary>
        public string GetChatShowString()
        {
            string strEvent,strNum;
            DateTime dtAdd;
            long lPos;
            strEvent = "";
            // A null event text becomes an empty string so that Format gives a trailing blank
            // instead of "null" text.
            if (m_strEvent != null)
                strNum = m_strEvent;
            else
                strNum = "";

            lPos = m_nEventPos;
            string strTime;
            if (m_bExistSupperAdd == false)
            {
                // Round-tripping through ToBinary gives the same ticks and Kind as m_DateTime.
                dtAdd = DateTime.FromBinary(m_DateTime.ToBinary());
            }
            else
            {
                // The offset counts from the SupperAdd position. With EventPos 12000, SupperAddPos
                // 10000 and frequency 1000, the line shows 2 s after the SupperAdd time.
                dtAdd = DateTime.FromBinary(m_lSupperAddTime);
                lPos = m_nEventPos - m_lSupperAddPos;
                // An event before the SupperAdd position (for example EventPos 9000 with
                // SupperAddPos 10000) is clamped to 0 and shown at the SupperAdd time itself.
                if (lPos < 0)
                {
                    lPos = 0;
                }
            }

            switch(m_nEventType)
            {
                // The format repeats the tenths digit after the milliseconds: a base of
                // 10:00:00.000 plus 2500 samples at 1000 gives "10:00:02.500.5".
                case REMARK_EVENT://批注
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    strEvent = string.Format("{0}: {1}", strTime, strNum);
                    break;
                case TRIGGER_EVENT://触发
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    strEvent = string.Format("{0}:{1} {2}", strTime,
                        ObdeVio.MultiLanguage.GetText(1185), strNum);
                    break;
                // Ignores the position and frequency and shows the base time to whole seconds
                // only.
                case BASIC_EVENT :
                    strTime = dtAdd.ToString("yyyy-MM-dd HH:mm:ss");
                    strEvent = string.Format("{0}:{1}", strTime, strNum);
                    break;

                // m_bStart chooses between two label numbers; the event text follows the label.
                case STORE_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if( m_bStart )
                        strEvent = string.Format("{0}:{1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(588), strNum);
                    else
                        strEvent = string.Format("{0}:{1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(589), strNum);
                    break;

                case VALROLOR_CONTINUE_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:{1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(1166), strNum);
                    else
                        strEvent = string.Format("{0}:{1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(1167), strNum);
                    break;
                // Fixed "Survey" prefix with a single label and no start/stop choice.
                case VALROLOR_SURVEY_SNAP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    strEvent = string.Format("{0}:Survey {1} {2}", strTime,
                        ObdeVio.MultiLanguage.GetText(1165), strNum);
                    break;
                case VALROLOR_SURVEY_CONTINUE_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:Survey {1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(1166), strNum);
                    else
                        strEvent = string.Format("{0}:Survey {1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(1167), strNum);
                    break;
                case VALROLOR_JUMP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:Jump {1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(1166), strNum);
                    else
                        strEvent = string.Format("{0}:Jump {1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(1167), strNum);
                    break;
                case VALROLOR_SURVEY_JUMP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:Survey Jump {1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(1166), strNum);
                    else
                        strEvent = string.Format("{0}:Survey Jump {1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(1167), strNum);
                    break;
                // The prefix is the same as VALROLOR_JUMP_EVENT, but this case always uses one
                // label, the same number as the default branch.
                case VALROLOR_CONTINUE_JUMP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    strEvent = string.Format("{0}:Jump {1} {2}", strTime,
                        ObdeVio.MultiLanguage.GetText(1165), strNum);
                    break;
                case VALROLOR_SURVEY_CONTINUE_JUMP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    strEvent = string.Format("{0}:Survey Jump {1} {2}", strTime,
                        ObdeVio.MultiLanguage.GetText(1165), strNum);
                    break;
                // This case and the store cases below show only the label; m_strEvent is not
                // printed.
                case VALROLOR_ZERO_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(670));
                    else
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(671));
                    break;
                case VALROLOR_STORE_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(675));
                    else
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(676));
                    break;
                case VALROLOR_HIGH_STORE_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(681));
                    else
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(682));
                    break;

                // The label is the same either way; m_bManual only adds the literal " AutoTrig"
                // suffix.
                case HAND_VALROLOR_TRIG_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bManual)
                        strEvent = string.Format("{0}:{1} {2} AutoTrig", strTime,
                            ObdeVio.MultiLanguage.GetText(669), strNum);
                    else
                        strEvent = string.Format("{0}:{1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(669), strNum);
                    break;
                case HAND_VALROLOR_CONTINUE_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:{1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(677), strNum);
                    else
                        strEvent = string.Format("{0}:{1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(678), strNum);
                    break;
                // When m_bManual is true, this case switches to a different label with no "Survey"
                // prefix; otherwise it matches VALROLOR_SURVEY_SNAP_EVENT.
                case HAND_VALROLOR_SURVEY_SNAP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bManual)
                        strEvent = string.Format("{0}:{1} {2} AutoTrig", strTime,
                            ObdeVio.MultiLanguage.GetText(677), strNum);
                    else
                        strEvent = string.Format("{0}:Survey {1} {2}", strTime,
                            ObdeVio.MultiLanguage.GetText(1165), strNum);
                    break;
                // Unlike the non-HAND survey cases, the event text is not appended here or in the
                // two jump cases that follow.
                case HAND_VALROLOR_SURVEY_CONTINUE_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:Survey {1}", strTime,
                            ObdeVio.MultiLanguage.GetText(677));
                    else
                        strEvent = string.Format("{0}:Survey {1}", strTime,
                            ObdeVio.MultiLanguage.GetText(678));
                    break;
                case HAND_VALROLOR_JUMP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:Jump {1}", strTime,
                            ObdeVio.MultiLanguage.GetText(677));
                    else
                        strEvent = string.Format("{0}:Jump {1}", strTime,
                            ObdeVio.MultiLanguage.GetText(678));
                    break;
                case HAND_VALROLOR_SURVEY_JUMP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:Survey Jump {1}", strTime,
                            ObdeVio.MultiLanguage.GetText(677));
                    else
                        strEvent = string.Format("{0}:Survey Jump {1}", strTime,
                            ObdeVio.MultiLanguage.GetText(678));
                    break;
                // Fixed literal text only: no label lookup and no event text.
                case HAND_VALROLOR_CONTINUE_JUMP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    strEvent = string.Format("{0}:Jump AutoTrig", strTime);
                    break;
                case HAND_VALROLOR_SURVEY_CONTINUE_JUMP_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    strEvent = string.Format("{0}:Survey Jump AutoTrig", strTime);
                    break;
                case HAND_VALROLOR_ZERO_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(672));
                    else
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(673));
                    break;
                case HAND_VALROLOR_STORE_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(679));
                    else
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(680));
                    break;
                case HAND_VALROLOR_HIGH_STORE_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(683));
                    else
                        strEvent = string.Format("{0}:{1}", strTime, ObdeVio.MultiLanguage.GetText(684));
                    break;
                // Prints m_SurveyIndex as the number, for example "Manual Start Survey 3", in
                // place of m_strEvent.
                case HAND_VALROLOR_SURVEY_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:Manual Start Survey {1}", strTime, m_SurveyIndex);
                    else
                        strEvent = string.Format("{0}:Manual Stop Survey {1}", strTime, m_SurveyIndex);
                    break;
                case VALROLOR_SURVEY_EVENT:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    if(m_bStart)
                        strEvent = string.Format("{0}:Valrolor Start Survey {1}", strTime, m_SurveyIndex);
                    else
                        strEvent = string.Format("{0}:Valrolor Stop Survey {1}", strTime, m_SurveyIndex);
                    break;

                // Covers VALROLOR_TRIG_EVENT, the unused value 2 and any unknown type read from
                // XML, using the same layout as the survey snap case but without a prefix.
                default:
                    strTime = dtAdd.AddSeconds((double)lPos / m_fltSampleFreq).ToString("yyyy-MM-dd HH:mm:ss.fff.f");
                    strEvent = string.Format("{0}:{1} {2}", strTime,
                        ObdeVio.MultiLanguage.GetText(1165), strNum);
                    break;
            }
            return strEvent;
        }

    }

}
