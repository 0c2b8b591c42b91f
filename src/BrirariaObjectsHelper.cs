/*
 * Loads the briraria_object table once through the current work context and looks up a single row
 * in it by kind code, mapping some kinds onto others first.
 */
using System;
using System.Data;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api;

public static class BrirariaObjectsHelper
{
    /// <summary>
    /// The table is filled on the first GetRaw call, and every later call reuses it.
    /// </summary>
    private static readonly Lazy<DataTable> _briraria_objects = new(() =>
    {
        var rawTable = new DataTable();
        WorkContext.Current.Head.Fill(
            "briraria_object$BrirariaObjectsHelper",
            new DataTableFillHelper(rawTable).TakeResult
        );
        return rawTable;
    });

    public static DataRow? GetRaw(int aKindObject)
    {
        var rows = _briraria_objects.Value.Select("isn_briraria_objects = " + KindObjectToIsnBrirariaObjects(aKindObject));

        if (rows.Length == 0) return null;
        // No match returns null, and duplicate rows for one code throw.
        if (rows.Length > 1) throw AppTrace.Err("Найдено больше одной записи с данным кодом в таблице briraria_object. Код = '{0}'.", aKindObject);
        return rows[0];
    }

    private static int KindObjectToIsnBrirariaObjects(int aKindObject)
    {
        // Case and CaseGroup read the doc row, Preview reads the PersonEmployee row, and any other
        // code is used as given.
        return aKindObject switch
        {
            (int)t_BrirariaObjects.Case or (int)t_BrirariaObjects.CaseGroup => (int)t_BrirariaObjects.doc,
            (int)t_BrirariaObjects.Preview => (int)t_BrirariaObjects.PersonEmployee,
            _ => aKindObject,
        };
    }
}
