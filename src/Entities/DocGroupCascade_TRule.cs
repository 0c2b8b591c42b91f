using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Flags that choose which fields a group change cascades to every registration card in the
  /// group.
  /// </summary>
  public class DocGroupCascade_TRule : ClassifCascade_TRule
  {
    /// <summary>
    /// Каскадное изменение даты защиты для всех РК в группе.
    /// </summary>
    [StorageProperty]
    public bool CascadeUpdate_REG_DATE_PROTECTED { get; set; }

    /// <summary>
    /// Каскадное изменение ISN вида документа для всех РК в группе.
    /// </summary>
    [StorageProperty]
    public bool CascadeUpdate_ISN_DOCVID { get; set; }
  }
}
