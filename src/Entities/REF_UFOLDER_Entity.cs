/*
 * Defines a folder entry keyed by the pair of a folder ISN and an object ISN, along with a
 * composite-key reference to it. The reference stores both key parts by name in its indexer, and
 * the entity rebuilds that reference from its own two key fields. ObjectRef turns ISN_REF_DOC into
 * a reference whose type is chosen by KIND_DOC, and the typed accessors narrow that result. The
 * entry reports no owner.
 */
using System;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo96.Api.Entities
{
	#region Ref-класс

	/// <summary>
	/// Ссылка на папку используя составной ключ
	/// </summary>
    [Serializable]
    public class REF_UFOLDER_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// Stores the two key parts under the names "ISN_REF_UFOLDER" and "ISN_REF_DOC"; the
        /// getters below read them back with a cast to long.
        /// </summary>
        public REF_UFOLDER_Ref(long ISN_REF_UFOLDER, long ISN_REF_DOC)
		{
            this["ISN_REF_UFOLDER"] = ISN_REF_UFOLDER;
            this["ISN_REF_DOC"] = ISN_REF_DOC;
        }

        public long ISN_REF_UFOLDER
		{
            get { return (long)this["ISN_REF_UFOLDER"]; }
		}
        public long ISN_REF_DOC
        {
            get { return (long)this["ISN_REF_DOC"]; }
        }

        /// <summary>
        /// Builds the reference from one composite key string, which is passed to the base
        /// constructor.
        /// </summary>
        public REF_UFOLDER_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        /// <summary>
        /// Calls LoadEntity each time this property is read.
        /// </summary>
        public REF_UFOLDER_Entity Entity
        {
            get { return LoadEntity<REF_UFOLDER_Entity>(); }
        }
    }
    #endregion

	#region Основной класс

    [Serializable]
    public class REF_UFOLDER_Entity : EntityBase
    {
        /// <summary>
        /// Ссылка на данный объект.
        /// </summary>
        public override EntityBaseRef Ref
        {
            get
            {
                return new REF_UFOLDER_Ref(ISN_REF_UFOLDER, ISN_REF_DOC);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        #region Поля.

        public long ISN_REF_UFOLDER
        {
            get { return (long)_values[(int)Fld.ISN_REF_UFOLDER]; }
            set { SetVal((int)Fld.ISN_REF_UFOLDER, value); }
        }

        public long ISN_REF_DOC
        {
            get { return (long)_values[(int)Fld.ISN_REF_DOC]; }
            set { SetVal((int)Fld.ISN_REF_DOC, value); }
        }

        public DateTime CREATE_DATE
        {
            get { return (DateTime)_values[(int)Fld.CREATE_DATE]; }
            set { SetVal((int)Fld.CREATE_DATE, value); }
        }

        public string NOTE
        {
            get { return (string)_values[(int)Fld.NOTE]; }
            set { SetVal((int)Fld.NOTE, value); }
        }

        #region Custom props

        /// <summary>
        /// Maps KIND_DOC to the reference type used for ISN_REF_DOC. INP, OUT and LET give
        /// DOC_RC_Ref, RES gives RESOLUTION_Ref, PRJ gives PRJ_RC_Ref and DOSSIER gives
        /// DOSSIER_Ref. Any other kind throws the exception produced by AppTrace.Err, which carries
        /// the value.
        /// </summary>
        public EntityBaseRef ObjectRef
        {
            get
            {
                switch (KIND_DOC)
                {
                    case KIND_DOC.INP:
                    case KIND_DOC.OUT:
                    case KIND_DOC.LET:
                        return new DOC_RC_Ref(ISN_REF_DOC);
                    case KIND_DOC.RES:
                        return new RESOLUTION_Ref(ISN_REF_DOC);
                    case KIND_DOC.PRJ:
                        return new PRJ_RC_Ref(ISN_REF_DOC);
                    case KIND_DOC.DOSSIER:
                        return new DOSSIER_Ref(ISN_REF_DOC);
                    default:
                        throw AppTrace.Err("Не поддерживаемое значение поля KIND_DOC = {0}", KIND_DOC);
                }
            }
        }
        
        /// <summary>
        /// The typed accessors use as, so they return null when the kind selects a different type;
        /// with KIND_DOC = PRJ, for example, DOC_Ref is null. They still go through ObjectRef, so
        /// an unsupported kind throws here too.
        /// </summary>
        public DOC_RC_Ref DOC_Ref
        {
            get { return ObjectRef as DOC_RC_Ref; }
        }


        public RESOLUTION_Ref RESOLUTION_Ref
        {
            get { return ObjectRef as RESOLUTION_Ref; }
        }

        public PRJ_RC_Ref PRJ_Ref
        {
            get { return ObjectRef as PRJ_RC_Ref; }
        }

        public DOSSIER_Ref DOSSIER_Ref
        {
            get { return ObjectRef as DOSSIER_Ref; }
        }

        /// <summary>
        /// Built from ISN_REF_UFOLDER alone and never null.
        /// </summary>
        public UFOLDER_Ref UFOLDER_Ref
        {
            get { return new UFOLDER_Ref(ISN_REF_UFOLDER); }
        }

        /// <summary>
        /// KIND_DOC is stored under the name "KIND_DOC" in the indexer, not in a Fld slot. The
        /// getter reads it as an int, reports a stored 114 as KIND_DOC.RES and casts every other
        /// value directly to the enum.
        /// </summary>
        public KIND_DOC KIND_DOC
        {
            get
            {
                if ((int)this["KIND_DOC"] == 114)
                    return KIND_DOC.RES;
                else
                    return (KIND_DOC)this["KIND_DOC"];
            }
            set
            {
                SetVal("KIND_DOC", value);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Only four slots are listed; KIND_DOC is reached by name instead.
        /// </summary>
        private enum Fld : int
        {
            ISN_REF_UFOLDER = 2,
            ISN_REF_DOC = 3,
            CREATE_DATE = 4,
            NOTE = 5,
        }
    }
    #endregion
    }
