
namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Состояние службы WF
    /// </summary>
    public enum WF_SERVICE_STATE
    {
        /// <summary>
        /// Numbering starts at 1, not 0.
        /// </summary>
        Stopped = 1,
        Starting = 2,
        Started = 3,
        Stopping = 4,
    }
}
