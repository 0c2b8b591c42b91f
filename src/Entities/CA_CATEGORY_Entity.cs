/*
 * Maps one category row onto a slot array: each property unboxes its value from _values at the
 * index given by Fld and writes through SetVal, while Ref and EDS_CATEGORY_CL_Ref build new key
 * references from the stored numbers.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class CA_CATEGORY_Entity : EntityBase
    {
        public override EntityBaseRef Ref => new CA_CATEGORY_Ref(ISN_CA_CATEGORY);

        public long ISN_CA_CATEGORY { get => (long)_values[(int)Fld.ISN_CA_CATEGORY]; set => SetVal((int)Fld.ISN_CA_CATEGORY, value); }
        public string CA_SERIAL { get => (string)_values[(int)Fld.CA_SERIAL]; set => SetVal((int)Fld.CA_SERIAL, value); }
        public string CA_SUBJECT { get => (string)_values[(int)Fld.CA_SUBJECT]; set => SetVal((int)Fld.CA_SUBJECT, value); }
        /// <summary>
        /// Unboxing to long needs the slot to hold a boxed long, and a null slot throws
        /// NullReferenceException; EDS_CATEGORY_CL_Ref below reads this value, so it fails the same
        /// way.
        /// </summary>
        public long ISN_EDS_CATEGORY { get => (long)(_values[(int)Fld.ISN_EDS_CATEGORY]); set => SetVal((int)Fld.ISN_EDS_CATEGORY, value); }
        public EDS_CATEGORY_CL_Ref EDS_CATEGORY_CL_Ref => new EDS_CATEGORY_CL_Ref(ISN_EDS_CATEGORY);
        public override EntityBaseRef OwnerRef => null;

        private enum Fld
        {
            ISN_CA_CATEGORY = 2,
            CA_SERIAL = 3,
            CA_SUBJECT = 4,
            ISN_EDS_CATEGORY = 5,
        }
    }
}
