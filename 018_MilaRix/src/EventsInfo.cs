/*
 * Holds a sample event with an integer type and a name, as plain settable properties.
 */
namespace MilaRix
{
    public class EventsInfo
    {       
        public int EventType
        {
            set;
            get;
        }
        public string EventName
        {
            set;
            get;
        }
        public Algorithm.SampleEvent SampleEvent
        {
            set;
            get;
        }
    }

}
