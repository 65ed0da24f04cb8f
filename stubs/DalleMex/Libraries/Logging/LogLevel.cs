// Stand-in for the maker's LogLevel (DalleMex.Libraries.Logging), used by the game's environment definition.
namespace DalleMex.Libraries.Logging
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
