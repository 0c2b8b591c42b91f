/*
 * Defines the record that links a document to a rubric, along with its reference wrapper keyed by
 * the numeric ISN_REF_RUBRIC. The entity's Ref rebuilds that wrapper from its own key field. Field
 * properties read and write numbered slots of the inherited _values store through the private Fld
 * enum, so each property's index must match its slot. The document named by ISN_REF_DOC is
 * reported as owner, and the rubric is exposed through its DUE string code.
 */
using System;
using System.Collections.Generic;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo96.Api.Entities
{
	#region Ref-класс

    /// <summary>
    /// A reference by one long key; ISN_REF_RUBRIC returns the wrapped Value.
    /// </summary>
    [Serializable]
    public class REF_RUBRIC_Ref : EntityLongRef<REF_RUBRIC_Entity>
    {
		/// <summary>
		/// Конструктор ссылки.
		/// </summary>
        /// <param name="ISN_REF_RUBRIC">Идентификатор в базе данных</param>
        public REF_RUBRIC_Ref(long ISN_REF_RUBRIC) : base(ISN_REF_RUBRIC)
		{
		}

        /// <summary>
        /// ISN
        /// </summary>
        public long ISN_REF_RUBRIC
        {
            get { return Value; }
        }
	}
	#endregion

	#region Основной класс

    [Serializable]
    public class REF_RUBRIC_Entity : EntityBase
    {
		/// <summary>
		/// Ссылка на данный объект.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get
			{
                return new REF_RUBRIC_Ref(this.ISN_REF_RUBRIC);
			}
		}

        /// <summary>
        /// Returns null when DUE_RUBRIC is null, so callers must check the result; otherwise a new
        /// RUBRIC_CL_Ref is built on every read.
        /// </summary>
        public RUBRIC_CL_Ref RUBRIC_Ref
        {
            get
            {
                if (this.DUE_RUBRIC != null)
                    return new RUBRIC_CL_Ref(this.DUE_RUBRIC);
                else
                    return null;
            }
        }

        public DOC_RC_Ref DOC_Ref
        {
            get
            {
                return new DOC_RC_Ref(this.ISN_REF_DOC);
            }
        }

        /// <summary>
        /// OwnerRef is the ref that DOC_Ref builds from ISN_REF_DOC. It is never null because that
        /// key is a non-nullable long.
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            get { return this.DOC_Ref; }
        }

        #region Поля.

        public long ISN_REF_RUBRIC
        {
            // The cast to long fails when the slot is null, so the key slot must be filled before
            // this is read.
            get { return (long)_values[(int)Fld.ISN_REF_RUBRIC]; }
            set { SetVal((int)Fld.ISN_REF_RUBRIC, value); }
        }

        public long ISN_REF_DOC
        {
            get { return (long)_values[(int)Fld.ISN_REF_DOC]; }
            set { SetVal((int)Fld.ISN_REF_DOC, value); }
        }

        public KIND_DOC KIND_DOC
        {
            get { return (KIND_DOC)_values[(int)Fld.KIND_DOC]; }
            set { SetVal((int)Fld.KIND_DOC, value); }
        }

        public string DUE_RUBRIC
        {
            get { return (string)_values[(int)Fld.DUE_RUBRIC]; }
            set { SetVal((int)Fld.DUE_RUBRIC, value); }
        }

        public Int32? ORDERNUM
        {
            get { return (Int32?)_values[(int)Fld.ORDERNUM]; }
            set { SetVal((int)Fld.ORDERNUM, value); }
        }

        /// <summary>
        /// The audit fields from here on have getters only, so code using this class cannot assign
        /// them through these properties.
        /// </summary>
        public DateTime? INS_DATE
        {
            get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
        }

        public DateTime? UPD_DATE
        {
            get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
        }

        public long? INS_WHO
        {
            get { return (long?)_values[(int)Fld.INS_WHO]; }
        }

        public long? UPD_WHO
        {
            get { return (long?)_values[(int)Fld.UPD_WHO]; }
        }

        /// <summary>
        /// Read through the name-based indexer with the key "AR_RUBRIC_VALUE_List" rather than a
        /// _values slot. The cast expects a List of AR_RUBRIC_VALUE_Entity or null under that name.
        /// </summary>
        public List<AR_RUBRIC_VALUE_Entity> AR_RUBRIC_VALUE_List
    {
        get { return (List<AR_RUBRIC_VALUE_Entity>)this["AR_RUBRIC_VALUE_List"]; }
    }
    #endregion

        /// <summary>
        /// Slot indices into _values start at 2. Changing a number changes which slot the matching
        /// property reads and writes.
        /// </summary>
        private enum Fld : int
        {
            ISN_REF_RUBRIC = 2,
            ISN_REF_DOC = 3,
            KIND_DOC = 4,
            DUE_RUBRIC = 5,
            ORDERNUM = 6,
            INS_DATE = 7,
            UPD_DATE = 8,
            INS_WHO = 9,
            UPD_WHO = 10,
            AR_RUBRIC_VALUE_List = 11,
        }
    }
    #endregion
    }
