// Stand-in for the maker's EventHandler<T> (DalleMex.Common), a handler of one event type.
namespace DalleMex.Common
{
    public delegate void EventHandler<in T>(T e) where T : IEvent;
}
