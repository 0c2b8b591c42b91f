// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// small value objects the code builds for lists (imported with "using static ObjectHelper").
using System;

namespace Briraria.Delo.Common
{
    public static partial class ObjectHelper
    {
        /// <summary>A value with the title shown for it (an item of a pick list).</summary>
        [Serializable]
        public class TitleValue<TValue, TTitle>
        {
            public TitleValue(TValue value, TTitle title)
            {
                Value = value;
                Title = title;
            }

            public TValue Value { get; set; }

            public TTitle Title { get; set; }

            public override string ToString() => Convert.ToString(Title);
        }
    }
}
