// Stand-in for the maker's ICommandInputData (DalleMex.Common), the input a CommandProcessor hands to a command.
namespace DalleMex.Common
{
    public interface ICommandInputData
    {
    }
}
