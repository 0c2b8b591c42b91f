// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// creates an object of a type known at run time through its constructor for the given values.
using System;

namespace Briraria.Delo.Common
{
    public static class CtorFactory
    {
        public static T Create<T>(Type type, params object[] args) where T : class
        {
            if (type == null)
                return null;
            return (T)Activator.CreateInstance(type, args);
        }
    }
}
