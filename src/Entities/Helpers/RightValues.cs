namespace Briraria.Delo96.Api.Entities.Helpers
{
    /// <summary>
    /// Flags of a right in the positional rights strings of a user (DELO_RIGHTS, the card rights).
    /// </summary>
    public static class DeloRightValues
    {
        /// <summary>No right.</summary>
        public const char RIGHT_NONE = '0';
        /// <summary>The right in full.</summary>
        public const char RIGHT_FULL = '1';
        /// <summary>The right within the user's own card index (or own records only).</summary>
        public const char RIGHT_OWN = '2';
        /// <summary>A position not set yet.</summary>
        public const char RIGHT_UNDEFINED = ' ';
    }

    /// <summary>
    /// Flags of the positional option string of a user (AV_SYSTEMS).
    /// </summary>
    public static class DeloOptionStrings
    {
        public const char TRUE_VALUE = '1';
    }

    /// <summary>
    /// Values of USER_DOCGROUP_ACCESS.ALLOWED.
    /// </summary>
    public static class DocgroupAccess
    {
        public const int ACCESS_NONE = 0;
        public const int ACCESS_ISSET = 1;
    }
}
