namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Levels of access of a file that are no row of SECURITY_CL.
    /// </summary>
    public enum SECURITY_CL_ : long
    {
        /// <summary>The file is open to no one but its owners.</summary>
        NoAccess = -1,
        /// <summary>The file takes the access of its card (no level of its own).</summary>
        Staff = 0,
    }
}
