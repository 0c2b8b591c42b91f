/*
 * A folder that belongs to a cabinet. FOLDER_Ref keys it by ISN_FOLDER, and OwnerRef returns a
 * CABINET_Ref built from ISN_CABINET, which makes the cabinet its parent. The stored fields are
 * read and written by Fld slot. Name is not stored: it is derived from FOLDER_KIND through the
 * static FolderName table.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;

    [Serializable]
    public class FOLDER_Ref : EntityLongRef<FOLDER_Entity>
    {
        public FOLDER_Ref(long ISN_FOLDER) : base(ISN_FOLDER) { }
        public long ISN_FOLDER { get { return base.Value; } }
    }

    [Serializable]
    public class FOLDER_Entity : EntityBase
    {
        private new enum Fld
        {
            ISN_FOLDER = 2,
            ISN_CABINET,
            FOLDER_KIND,
            USER_COUNT
        }

        public override EntityBaseRef Ref { get { return new FOLDER_Ref(ISN_FOLDER); } }
        /// <summary>
        /// Built from the current ISN_CABINET on every read; ISN_CABINET is a non-nullable long, so
        /// this throws while that slot is still null.
        /// </summary>
        public CABINET_Ref CABINET_Ref { get { return new CABINET_Ref(ISN_CABINET); } }

        public override EntityBaseRef OwnerRef { get { return this.CABINET_Ref; } }

        public long ISN_FOLDER
        {
            get { return (long)_values[(int)Fld.ISN_FOLDER]; }
            set { SetVal((int)Fld.ISN_FOLDER, value); }
        }

        public long ISN_CABINET
        {
            get { return (long)_values[(int)Fld.ISN_CABINET]; }
            set { SetVal((int)Fld.ISN_CABINET, value); }
        }

        public int FOLDER_KIND
        {
            get { return (int)_values[(int)Fld.FOLDER_KIND]; }
            set { SetVal((int)Fld.FOLDER_KIND, value); }
        }

        public int? USER_COUNT
        {
            get { return (int?)_values[(int)Fld.USER_COUNT]; }
            set { SetVal((int)Fld.USER_COUNT, value); }
        }

        /// <summary>
        /// Computed on every read and has no setter, so changing FOLDER_KIND changes the Name
        /// returned.
        /// </summary>
        public string Name
        {
            get { return FolderName(this.FOLDER_KIND); }
        }

        /// <summary>
        /// Kinds 1 to 10 each map to a fixed display caption. Any other value, including 0,
        /// negatives and 11 or above, falls to the default caption, so FolderName(0) and
        /// FolderName(11) return the same text.
        /// </summary>
        public static string FolderName(int folderKind)
        {
            switch (folderKind)
            {
                case 1: return "Поступившие";
                case 2: return "На исполнении";
                case 3: return "На контроле";
                case 4: return "У руководства";
                case 5: return "На рассмотрении";
                case 6: return "В дело";
                case 7: return "Управление проектами";
                case 8: return "На визировании";
                case 9: return "На подписи";
                case 10: return "НП";
                default: return "Неиспользуется";
            }
        }
    }
}
