/*
 * Plays or stops an alarm sound through one shared static MediaElement. The static constructor
 * creates the element only when the wav file exists. That leaves SetAlarm and Dispose inert when
 * it is missing. When the media opens, its handler records the clip length. SetAlarm compares that
 * length with the current position to tell a finished clip from one still playing. SetAlarm then
 * queues Play or Close on the element's dispatcher, and Dispose unhooks the handler and stops
 * playback.
 */
using ObdeVio;
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows;
using System.IO;


namespace FenbeVel
{
    /// <summary>图表Alarm</summary>
    public class AudioAlarm
    {
        #region Private Fields
        /// <summary>
        /// 处理警报
        /// </summary>
        private static MediaElement m_Media;

        /// <summary>
        /// 媒体 TotalSeconds
        /// </summary>
        private static double m_MediTotalSeconds;
        #endregion Private Fields

        #region Static Methods

        /// <summary>
        /// 静态无参构造函数
        /// </summary>
        static AudioAlarm()
        {
            // The element is built only if this file exists; otherwise m_Media stays null and
            // every later call returns early.
            string file = Path.Combine(Utility.MediaDir, "ChartAlarm.wav");
            if (File.Exists(file))
            {
                m_Media = new MediaElement();
                m_Media.MediaOpened += new RoutedEventHandler(m_Media_MediaOpened);
                // Manual behavior means nothing plays on load; playback happens only through the
                // explicit Play and Close calls below.
                m_Media.LoadedBehavior = MediaState.Manual;
                m_Media.UnloadedBehavior = MediaState.Manual;
                m_Media.Source = new Uri(file, UriKind.Relative);
            }
        }


        /// <summary>
        /// If the duration has no time span, m_MediTotalSeconds keeps its old value, which is 0
        /// before any successful open.
        /// </summary>
        private static void m_Media_MediaOpened(object sender, RoutedEventArgs e)
        {
            Duration dur = m_Media.NaturalDuration;
            if (dur.HasTimeSpan)
            {
                TimeSpan span = m_Media.NaturalDuration.TimeSpan;
                m_MediTotalSeconds = span.TotalSeconds;
            }
        }

        /// <summary>
        /// 设置 图表报警
        /// </summary>
        /// <param name="isAlaram">是否报警</param>
        public static void SetAlarm(bool isAlaram)
        {
            if (m_Media == null)
            {
                return;
            }
            // lockTaken lets the finally block release the monitor only when Enter actually
            // acquired it.
            bool lockTaken = false;
            Action action = null;

            try
            {
                Monitor.Enter(typeof(AudioAlarm), ref lockTaken);
                // 经过测试，加锁必要

                action = () =>
                {
                    // For a 3-second clip, a position of 3.0 equals the stored 3.0, so Close
                    // resets it and Play restarts from zero; at 1.5, Play just continues from
                    // there.
                    if (isAlaram == true)
                    {
                        /// 播放的时间等于媒体的总时长，先关闭媒体再重新播放
                        if (m_Media.Position.TotalSeconds == m_MediTotalSeconds)
                        {
                            m_Media.Close();
                        }
                        m_Media.Play();
                    }
                    else
                    {
                        /// 关闭媒体
                        m_Media.Close();
                    }
                };
                // The action runs later on the dispatcher thread, so the lock covers only queuing
                // it, not the playback change itself.
                m_Media.Dispatcher.BeginInvoke(action, new object[0]);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(typeof(AudioAlarm));
            }
        }
        #endregion

        #region 释放资源
        /// <summary>
        /// 释放资源
        /// </summary>
        public static void Dispose()
        {
            if (m_Media != null)
            {
                m_Media.MediaOpened -= new RoutedEventHandler(m_Media_MediaOpened);
                m_Media.Stop();
                m_Media.Close();
            }
        }
        #endregion
    }
}
