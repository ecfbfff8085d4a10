/*
 * Declares one handler delegate for each event-args type that AxRenbeToEventMulticaster builds.
 * Each takes the sender as object and that event object as its second argument.
 */
namespace AxDHHardWareLib
{
public delegate void _IRenbeToEvents_RebackDataChange32EventHandler(object sender, _IRenbeToEvents_RebackDataChange32Event e);
public delegate void _IRenbeToEvents_RebackDataChange64EventHandler(object sender, _IRenbeToEvents_RebackDataChange64Event e);
public delegate void _IRenbeToEvents_RebackDataChangeEventHandler(object sender, _IRenbeToEvents_RebackDataChangeEvent e);
public delegate void _IRenbeToEvents_SampleDataChange32EventHandler(object sender, _IRenbeToEvents_SampleDataChange32Event e);
public delegate void _IRenbeToEvents_SampleDataChange64EventHandler(object sender, _IRenbeToEvents_SampleDataChange64Event e);
public delegate void _IRenbeToEvents_SampleDataChangeEventHandler(object sender, _IRenbeToEvents_SampleDataChangeEvent e);
public delegate void _IRenbeToEvents_SampleDataChangeVbEventHandler(object sender, _IRenbeToEvents_SampleDataChangeVbEvent e);
/// <summary>
/// Handlers of this type receive the event object built from the int ID and XML text given to
/// StatusChange.
/// </summary>
public delegate void _IRenbeToEvents_StatusChangeEventHandler(object sender, _IRenbeToEvents_StatusChangeEvent e);
}
