/*
 * Stores file contents on a file system in folders named by the REF_FILE's date. Reads go to
 * storage by path alone. WriteStream writes the source only when GetLibFileLink reports it must.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api;

using ContentStorage;

internal class LibFS : Lib
{
    
    public override Stream GetStream(string path, string id)
    {
        return Storage.GetStream(path);
    }

    public override Task<string?> ReadStream(string path, string id, Stream stream)
    {
        Storage.ReadToStream(path, stream);
        return Task.FromResult<string?>("");
    }

    public override LIB_FILELINK_Entity WriteStream(long id, Stream source)
    {
        var rf = new REF_FILE_Ref(id).Entity;
        var path = GetLinkPath(rf);

        var calculate = GetLibFileLink(rf.NAME, source, path);
        var linkEntity = calculate.newLIB_FILELINKEntity;
        var writeFile = calculate.isSaveSource;
        if (writeFile)
            Storage.WriteFromStream(source, null, path + linkEntity.ID);
        return linkEntity;
    }
    
    private static string GetLinkPath(REF_FILE_Entity rf)
    {
        var date = rf.UPD_DATE ?? DateTime.Now;
        var year = date.Year;
        var month = date.Month < 10 ? "0" + date.Month : date.Month.ToString();
        // Each month splits into three folders by day. For example, day 25 of a 30-day month gives
        // "\YYYY\MM_21-30\", and a null UPD_DATE uses the current time.
        var filter = (date.Day <= 10) ? "01-10" : (date.Day <= 20) ? "11-20" : "21-" + DateTime.DaysInMonth(date.Year, date.Month);
        var path = "\\" + year + "\\" + month + "_" + filter + "\\";
        return path;
    }

}
