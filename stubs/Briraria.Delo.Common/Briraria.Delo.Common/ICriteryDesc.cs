// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the description of a search criterion: its name and the table (UOD) and column it tests.
namespace Briraria.Delo.Common
{
    public interface ICriteryDesc
    {
        string CRITERY_NAME { get; }
        string UOD { get; }
        string UOD_PROP { get; }
    }
}
