namespace Briraria.Delo96.Api.Entities.Store
{
    // Static descriptions of the stored tables, named by the entities' StaticClass attributes.
    public static class RESOLUTION { }
    public static class RESOLUTION_CARD { }
    public static class RESOLUTION_CATEGORY_CL { }
    public static class RESPRJ_PRIORITY_CL { }
    public static class RESPRJ_STATUS_CL { }
    public static class RUBRIC_CL { }
    public static class SECURITY_CL { }
    public static class SEND_PACKAGE { }
    public static class SEV_ASSOCIATION { }
    public static class SEV_CHANNEL { }
    public static class SEV_COLLISION { }
}
