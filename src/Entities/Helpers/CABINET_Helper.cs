/*
 * Creates a cabinet with a temporary ISN together with its folders, and opens folders by kind.
 * Create adds folder kinds 1 through 9 before putting the cabinet into Changes, and AddChild gives
 * each folder its own temporary ISN plus the cabinet's ISN, so Create or an assigned Entity must
 * come before AddChild or OpenFolders.
 */
using Briraria.Delo.Common;
using Briraria.Delo.Model;
using System.Linq;

namespace Briraria.Delo96.Api.Entities.Helpers
{
  public class CABINET_Helper : TypedHelper<CABINET_Entity>
  {
    /// <summary>Конструктор для создания нового объекта.</summary>
    public CABINET_Helper() { }

    /// <summary>Конструктор для существующего объекта.</summary>
    public CABINET_Helper(RequestContextBase context) : base(context, null) { }

    /// <summary>Создать новый объект.</summary>
    public CABINET_Entity Create()
    {
      this.Entity = EntityUpdateHelper.CreateEmpty<CABINET_Entity>();
      this.Entity.ISN_CABINET = this.Changes.CreateTempISN();

      // The loop stops when folderKind reaches 10, so it adds nine folders, kinds 1 to 9.
      for (var folderKind = 1; folderKind != 10; ++folderKind)
        this.Append_FOLDER(folderKind);

      this.Changes.Put(Entity);
      return this.Entity;
    }

    public FOLDER_Entity AddChild(FOLDER_Entity result)
    {
      // Any ISN_FOLDER the folder already had is replaced by a new temporary ISN.
      result.ISN_FOLDER = this.Changes.CreateTempISN();
      result.ISN_CABINET = this.Entity.ISN_CABINET;
      this.Entity.FOLDER_List.Add(result);
      return result;
    }

    public FOLDER_Entity Append_FOLDER(int folderKind)
    {
      var folder = EntityUpdateHelper.CreateEmpty<FOLDER_Entity>();
      folder.FOLDER_KIND = folderKind;
      return this.AddChild(folder);
    }

    /// <summary>
    /// Открыть указанные папки, отсутствующие - создать.
    /// </summary>
    public void OpenFolders(params int[] folderkinds)
    {
      foreach (var i in folderkinds)
      {
        // An existing folder of the kind is reused and a missing one appended, and either way
        // USER_COUNT becomes 1; OpenFolders(3, 12) on a new cabinet reuses kind 3 and adds kind
        // 12.
        var folder = this.Entity.FOLDER_List.FirstOrDefault(ff => ff.FOLDER_KIND == i) ?? this.Append_FOLDER(i);
        folder.USER_COUNT = 1;
      }
    }
  }
}
