using Prism.Events;

namespace Sydalin.DAM.Library.Logics
{
    /// <summary>
    /// Holds the one event aggregator on which the nodes publish their selection.
    /// </summary>
    public class EventContainer
    {
        public static EventContainer EventInstance { get; } = new EventContainer();

        public IEventAggregator EventAggregator { get; } = new EventAggregator();
    }
}
