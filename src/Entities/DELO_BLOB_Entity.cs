using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>Большие бинарные объекты</summary>
    [Serializable]
    public class DELO_BLOB_Entity : EntityBase {
        /// <summary>Ссылка на экземпляр сущности</summary>
        public override EntityBaseRef Ref {
            // Department records point here through ISN_PHOTO and ISN_STAMP, wrapped in
            // DELO_BLOB_Ref.
            get { return new DELO_BLOB_Ref(ISN_BLOB); }
        }

        /// <summary>Родительский экземпляр, если задан (при ленивой загрузке, например)</summary>
        public override EntityBaseRef OwnerRef {
            get => null;
        }

        /// <summary>
        /// Only ISN_BLOB and EXTENSION are positional. CONTENTS is kept by name, so it is left out
        /// of this enum.
        /// </summary>
        enum Fld {
            ISN_BLOB = 2,
            EXTENSION,
        }

        /// <summary>
        /// Идентификатор большого бинарного объекта. Ключевое поле ISN_BLOB таблицы DELO_BLOB
        /// </summary>
        public long ISN_BLOB {
            // The blob key is non-nullable, so it must be set before Ref is built from it.
            get { return (long)(_values[(int)Fld.ISN_BLOB]); }
            set { SetVal((int)Fld.ISN_BLOB, value); }
        }

        /// <summary>
        /// Расширение файла
        /// First: 40
        /// </summary>
        public string EXTENSION {
            get { return (string)(_values[(int)Fld.EXTENSION]); }
            set { SetVal((int)Fld.EXTENSION, value); }
        }

        /// <summary>
        /// Тело объекта
        /// </summary>
        public byte[] CONTENTS { get { return (byte[])this["CONTENTS"]; } set { SetVal("CONTENTS", value); } }
    }
}
