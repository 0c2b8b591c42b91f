/*
 * Defines a node of the REGION_CL tree classifier, along with its reference keyed by a DUE string.
 * Ref and ParentRef both build REGION_CL_Ref values, from DUE and PARENT_DUE respectively, which
 * are inherited from ClassifTree. This class adds only CODE and COD_OKATO, stored in numbered
 * slots.
 */
using System;
using Briraria.Delo.Common;

using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo96.Api.Entities
{
	#region Ref-класс

	/// <summary>
	/// Ссылка на класс "РЕГИОНЫ".
    /// </summary>
    [Serializable]
    public class REGION_CL_Ref : EntityDueRef<REGION_CL_Entity>
    {
		/// <summary>
		/// Конструктор ссылки.
		/// </summary>
		/// <param name="DUE">Кодовый идентификатор записи классификатора.</param>
        public REGION_CL_Ref(string DUE)
            : base(DUE)
		{
		}

        /// <summary>
        /// InstanceIdentifier
        /// </summary>
        public string DUE
        {
            get { return this.Value; }
        }
	}
	#endregion

	#region Основной класс

    [Serializable]
    public class REGION_CL_Entity : ClassifTree
    {
		/// <summary>
		/// Ссылка на данный объект.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get
			{
				return new REGION_CL_Ref(DUE);
			}
		}

        /// <summary>
        /// Ссылка на родительский объект иерархии.
        /// </summary>
        public override EntityBaseRef ParentRef
        {
            // A null PARENT_DUE gives a null ParentRef, which ends an upward walk through the
            // tree.
            get
            {
                if (PARENT_DUE != null) return new REGION_CL_Ref(PARENT_DUE);
                else return null;
            }
        }

        /// <summary>
        /// A region reports no owner.
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        #region Поля.

        public Int32? CODE
        {
            get { return (Int32?)_values[(int)Fld.CODE]; }
            set { SetVal((int)Fld.CODE, value); }
        }

        public string COD_OKATO
        {
            get { return (string)_values[(int)Fld.COD_OKATO]; }
            set { SetVal((int)Fld.COD_OKATO, value); }
        }
        #endregion

        /// <summary>
        /// Only slots 13 and 14 are addressed here; lower indices are not used by these two
        /// properties.
        /// </summary>
        private enum Fld : int
        {
            CODE = 13,
            COD_OKATO = 14,
        }
    }
    #endregion
    }
