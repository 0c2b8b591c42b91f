// Replacement for the framework library Briraria.Platform.Storage (not served by any registry):
// marks which workplace (ARM) an entity belongs to and under which conditions.
using System;

namespace Briraria.Platform.Storage
{
    public enum ArmType
    {
        UserArm,
        AdminArm,
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ArmAttribute : Attribute
    {
        public ArmAttribute(ArmType type) { Type = type; }
        public ArmType Type { get; }
        public string Conditions { get; set; }
    }
}
