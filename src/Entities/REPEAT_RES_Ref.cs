using System;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo96.Api.Entities
{
	#region Ref-класс

    /// <summary>
    /// Reference to a repeat-resolution record by its long ISN. Only the reference type is declared
    /// here.
    /// </summary>
    [Serializable]
    public class REPEAT_RES_Ref : EntityLongRef<REPEAT_RES_Entity>
    {
		/// <summary>
		/// Конструктор ссылки.
		/// </summary>
        /// <param name="ISN_REPEAT_RES">Идентификатор в базе данных</param>
        public REPEAT_RES_Ref(long ISN_REPEAT_RES) : base(ISN_REPEAT_RES)
		{
		}

        /// <summary>
        /// ISN
        /// </summary>
        public long ISN_REPEAT_RES
        {
            get { return Value; }
        }
	}
	#endregion
}
