/*
 * Defines a reminder attached to a reply, along with its reference wrapper keyed by ISN_REMINDER.
 * Properties read and write numbered slots of the inherited _values store through the private Fld
 * enum. ISN_REPLY produces REPLY_Ref, which also serves as the owner.
 */
using System;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo96.Api.Entities
{
	#region Ref-класс

    [Serializable]
    public class REMINDER_Ref : EntityLongRef<REMINDER_Entity>
    {
		/// <summary>
		/// Конструктор ссылки.
		/// </summary>
        /// <param name="ISN_REMINDER">Идентификатор в базе данных</param>
        public REMINDER_Ref(long ISN_REMINDER) : base(ISN_REMINDER)
		{
		}

        /// <summary>
        /// ISN
        /// </summary>
        public long ISN_REMINDER
        {
            get { return Value; }
        }
	}
	#endregion

	#region Основной класс

    [Serializable]
    public class REMINDER_Entity : EntityBase
    {
		/// <summary>
		/// Ссылка на данный объект.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get
			{
                return new REMINDER_Ref(this.ISN_REMINDER);
			}
		}

        /// <summary>
        /// Built from ISN_REPLY and never null, since that key is a non-nullable long.
        /// </summary>
        public REPLY_Ref REPLY_Ref
        {
            get
            {
                return new REPLY_Ref(this.ISN_REPLY);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get { return this.REPLY_Ref; }
        }

        #region Поля.

        public long ISN_REMINDER
        {
            get { return (long)_values[(int)Fld.ISN_REMINDER]; }
            set { SetVal((int)Fld.ISN_REMINDER, value); }
        }

        public long ISN_REPLY
        {
            get { return (long)_values[(int)Fld.ISN_REPLY]; }
            set { SetVal((int)Fld.ISN_REPLY, value); }
        }

        /// <summary>
        /// INS_DATE and INS_WHO are non-nullable and settable here, so their getters' casts fail
        /// when the slot is null, and both must be filled before they are read.
        /// </summary>
        public DateTime INS_DATE
        {
            get { return (DateTime)_values[(int)Fld.INS_DATE]; }
            set { SetVal((int)Fld.INS_DATE, value); }
        }

        public long INS_WHO
        {
            get { return (long)_values[(int)Fld.INS_WHO]; }
            set { SetVal((int)Fld.INS_WHO, value); }
        }

        public string REMINDER_TEXT
        {
            get { return (string)_values[(int)Fld.REMINDER_TEXT]; }
            set { SetVal((int)Fld.REMINDER_TEXT, value); }
        }

        /// <summary>
        /// READ_DATE and READ_WHO are nullable, so they stay null until set. Note that READ_WHO is
        /// Int32? while INS_WHO is long.
        /// </summary>
        public DateTime? READ_DATE
        {
            get { return (DateTime?)_values[(int)Fld.READ_DATE]; }
            set { SetVal((int)Fld.READ_DATE, value); }
        }

        public Int32? READ_WHO
        {
            get { return (Int32?)_values[(int)Fld.READ_WHO]; }
            set { SetVal((int)Fld.READ_WHO, value); }
        }

        #endregion

        /// <summary>
        /// Slots run from 2 to 8, and each property must use its own entry here.
        /// </summary>
        private enum Fld : int
        {
            ISN_REMINDER = 2,
            ISN_REPLY = 3,
            INS_DATE = 4,
            INS_WHO = 5,
            REMINDER_TEXT = 6,
            READ_DATE = 7,
            READ_WHO = 8,
        }
    }
    #endregion
    }
