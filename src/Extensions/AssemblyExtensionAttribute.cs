/*
 * Assembly-level attribute that carries a class name and a method name as strings; nothing here
 * resolves or calls them.
 */
using System;

namespace Briraria.Delo96.Api.Extensions
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class AssemblyExtensionAttribute : Attribute
    {
        public string InitClass { get; set; }

        public string InitMethod { get; set; }

        public AssemblyExtensionAttribute(string initClass, string initMethod)
        {
            InitClass = initClass;
            InitMethod = initMethod;
        }
    }
}
