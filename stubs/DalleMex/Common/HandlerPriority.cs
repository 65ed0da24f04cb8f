// Stand-in for the maker's HandlerPriority (DalleMex.Common); HIGH handlers run first.
namespace DalleMex.Common
{
    public enum HandlerPriority
    {
        LOW,
        NORMAL,
        HIGH
    }
}
