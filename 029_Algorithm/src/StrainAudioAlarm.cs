/*
 * Plays an alarm sound through one shared MediaElement, created on the application's UI thread in
 * the static constructor. Init sets the audio file, and Alarm starts playback unless a sound is
 * already playing. The MediaEnded handler clears that flag so that the next Alarm call can play
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// 监控量反向报警的声音
    /// </summary>
    public class StrainAudioAlarm
    {
        static MediaElement m_Media;
        static double m_MediTotalSeconds;
        /// <summary>
        /// Set true when Alarm queues playback and false on MediaEnded or Init; while it is true,
        /// further Alarm calls do nothing.
        /// </summary>
        static bool m_IsPlaying = false;
        static StrainAudioAlarm()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                m_Media = new MediaElement();
                // With Manual states, playback happens only through explicit Play, Stop and Close
                // calls.
                m_Media.LoadedBehavior = MediaState.Manual;
                m_Media.UnloadedBehavior = MediaState.Manual;
                m_Media.MediaEnded += new RoutedEventHandler(m_Media_MediaEnded);
            }));
        }

        public static void Init(string audioFile)
        {
            m_IsPlaying = false;
            // Closes any open media before the source is replaced.
            m_Media.Close();
            m_Media.Source = new Uri(audioFile, UriKind.Relative);
        }

        static void m_Media_MediaEnded(object sender, RoutedEventArgs e)
        {
            m_IsPlaying = false;
        }


        static void m_Media_MediaOpened(object sender, RoutedEventArgs e)
        {
            if (m_Media.NaturalDuration.HasTimeSpan) m_MediTotalSeconds = m_Media.NaturalDuration.TimeSpan.TotalSeconds;
        }


        /// <summary>
        /// 播放报警声音，声音在播放中时不重复播放
        /// </summary>
        public static void Alarm()
        {
            if (m_Media != null && !m_IsPlaying)
            {
                lock (typeof(StrainAudioAlarm))
                {
                    // Playback runs on the element's dispatcher thread, and calling Close before
                    // Play restarts the sound from the beginning.
                    m_Media.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        m_Media.Close();
                        m_IsPlaying = true;
                        m_Media.Play();
                    }));
                }
            }
        }

       public static void Dispose()
       {
            if (m_Media == null) return;
            // Removing a new delegate for the same static method detaches the one added earlier,
            // because delegates compare by method and target.
            m_Media.MediaEnded -= new RoutedEventHandler(m_Media_MediaEnded);
            m_Media.Stop();
            m_Media.Close();
            // Once this is null, Alarm skips playback, and a second Dispose returns early.
            m_Media = null;
       }
    }
}
