// Replacement for the framework library Briraria.Delo.Eus (not served by any registry): kinds
// of objects of the access rules that the event feed reports (EVNT_FEED.KIND_OBJECT). The number
// is the one the schema's object map (BRIRARIA_OBJECTS) gives the object.
namespace Briraria.Delo.Eus
{
    public enum ObjectKind
    {
        /// <summary>Conditions of the access rules of document kinds.</summary>
        AC_DOCAPTYPE_USLOVIE_OPS = 900,
    }
}
