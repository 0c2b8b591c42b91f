// Replacement for the framework library Briraria.Delo.WebControls (not served by any registry):
// the access modes of an attached file (REF_FILE.ACCESS_MODE) as the card forms show them.
namespace Briraria.Delo.WebControls
{
    public enum FileAccess
    {
        /// <summary>Картотечный или простой</summary>
        SECUR_CARD = 1,
        /// <summary>Фигуранты и список ДЛ</summary>
        FULLCONFIDENTIONAL = 2,
        /// <summary>Список ДЛ</summary>
        CONFIDENTIONAL = 3,
        /// <summary>Строгий: фигуранты и список ДЛ</summary>
        FULLSTRICTACCESS = 4,
        /// <summary>Строгий: список ДЛ</summary>
        STRICTACCESS = 5
    }
}
