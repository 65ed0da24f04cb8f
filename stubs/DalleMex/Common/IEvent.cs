// Stand-in for the maker's IEvent (DalleMex.Common), the marker of events sent through an EventAggregator.
namespace DalleMex.Common
{
    public interface IEvent
    {
    }
}
