/*
 * Stores control settings for one AR_CLS entry. Each row is keyed by ISN_CONTROL through
 * AR_CLS_CONTROL_Ref and points to its AR_CLS through ISN_CLS_OBJECT via AR_CLS_Ref. All values
 * are plain strings or integers kept in the inherited _values array by Fld index and set through
 * SetVal, and nothing here interprets the property and control names.
 */
using System;
using System.Data.Common;
using System.Web;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на сущность AR_CLS_CONTROL
    /// </summary>
    [Serializable]
    public class AR_CLS_CONTROL_Ref : EntityLongRef<AR_CLS_CONTROL_Entity>
    {
        /// <summary>
        /// Выделение ссылки из пакета
        /// </summary>
        /// <param name="ISN_CONTROL"></param>
        public AR_CLS_CONTROL_Ref(Int64 ISN_CONTROL)
            : base(ISN_CONTROL)
        {
        }
        /// <summary>
        /// Exposes the wrapped 64-bit value under the entity's key name.
        /// </summary>
        public Int64 ISN_CONTROL { get { return Value; } }
    }
    [Serializable]
    public class AR_CLS_CONTROL_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на сущность AR_CLS_CONTROL
        /// </summary>
        public override EntityBaseRef Ref => new AR_CLS_CONTROL_Ref(ISN_CONTROL);
        /// <summary>
        /// Ссылка на сущность AR_CLS
        /// </summary>
        public AR_CLS_Ref AR_CLS_Ref => new AR_CLS_Ref(ISN_CLS_OBJECT);
        /// <summary>
        /// No owner is reported, even though AR_CLS_Ref links the row to an AR_CLS entry.
        /// </summary>
        public override Briraria.Delo.Common.EntityBaseRef OwnerRef => null;

        /// <summary>
        /// Indices run from 2 for ISN_CONTROL to 11 for NOTE, with ISN_CLS_OBJECT at 3 and
        /// IS_DEFAULT at 4.
        /// </summary>
        private enum Fld
        {
            ISN_CONTROL = 2,
            ISN_CLS_OBJECT,
            IS_DEFAULT,
            CLS_PROP,
            SRCH_CLS_PROP,
            CLS_CONTROL,
            SRCH_CLS_CONTROL,
            CLS_CONTROL_WEB,
            SRCH_CLS_CONTROL_WEB,
            NOTE,
        }

        #region Properties

        public Int64 ISN_CONTROL { get { return (Int64)_values[(int)Fld.ISN_CONTROL]; } set { SetVal((int)Fld.ISN_CONTROL, value); } }
        public Int64 ISN_CLS_OBJECT { get { return (Int64)_values[(int)Fld.ISN_CLS_OBJECT]; } set { SetVal((int)Fld.ISN_CLS_OBJECT, value); } }
        /// <summary>
        /// IS_DEFAULT is a non-nullable Int32 rather than a bool, so the slot must hold a boxed
        /// int.
        /// </summary>
        public Int32 IS_DEFAULT { get { return (Int32)_values[(int)Fld.IS_DEFAULT]; } set { SetVal((int)Fld.IS_DEFAULT, value); } }
        /// <summary>
        /// The settings come in pairs, a plain one and a SRCH_ one, for the property, the control
        /// and the web control. The strings are stored exactly as given.
        /// </summary>
        public String CLS_PROP { get { return (String)_values[(int)Fld.CLS_PROP]; } set { SetVal((int)Fld.CLS_PROP, value); } }
        public String SRCH_CLS_PROP { get { return (String)_values[(int)Fld.SRCH_CLS_PROP]; } set { SetVal((int)Fld.SRCH_CLS_PROP, value); } }
        public String CLS_CONTROL { get { return (String)_values[(int)Fld.CLS_CONTROL]; } set { SetVal((int)Fld.CLS_CONTROL, value); } }
        public String SRCH_CLS_CONTROL { get { return (String)_values[(int)Fld.SRCH_CLS_CONTROL]; } set { SetVal((int)Fld.SRCH_CLS_CONTROL, value); } }
        public String CLS_CONTROL_WEB { get { return (String)_values[(int)Fld.CLS_CONTROL_WEB]; } set { SetVal((int)Fld.CLS_CONTROL_WEB, value); } }
        public String SRCH_CLS_CONTROL_WEB { get { return (String)_values[(int)Fld.SRCH_CLS_CONTROL_WEB]; } set { SetVal((int)Fld.SRCH_CLS_CONTROL_WEB, value); } }
        public String NOTE { get { return (String)_values[(int)Fld.NOTE]; } set { SetVal((int)Fld.NOTE, value); } }
        #endregion
    }
}
