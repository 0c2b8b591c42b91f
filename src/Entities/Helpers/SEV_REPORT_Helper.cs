/*
 * Loads the report entries of one document or project card and serves them to a view, grouped
 * first by participant and then by return ID. The document constructor drops entries the user may
 * not see, using resolution rights and an optional reply filter, while the project constructor
 * keeps all of them. GetReportGroupList stores a participant filter that GetReportList reads
 * afterwards, so it must be called first for each participant.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Update;
using System;
using System.Collections.Generic;
using System.Linq;

using static Briraria.Delo.Common.ObjectHelper;

namespace Briraria.Delo96.Api.Entities.Helpers
{
  public class SEV_REPORT_Helper
  {
    public string Addressee;

    private readonly Delo.Model.HelperBase _helper;
    private List<SEV_REPORT_Entity> _reportList;
    /// <summary>
    /// Starts as the full list and is replaced by GetReportGroupList; an ID with neither prefix
    /// leaves the previous filter in place.
    /// </summary>
    private List<SEV_REPORT_Entity> _reportListFilteredByID;
    /// <summary>
    /// Cache for PARTICIPANT_List, filled on first read from _reportList and never reset.
    /// </summary>
    private IEnumerable<object> _participantList;
    private readonly int? _isnReply;
    /// <summary>
    /// Cache for FilterResolution; while no resolution matches it stays null, and each read queries
    /// again.
    /// </summary>
    private RESOLUTION_Entity _filterResolution;

    public IReadOnlyCollection<SEV_REPORT_Entity> ReportList => _reportList.AsReadOnly();

    public readonly string CitizenIDPrefix = "CITIZEN.ISN_CITIZEN#";
    public readonly string OrganizationIDPrefix = "ORGANIZ_CL.DUE#";

    public SEV_REPORT_Helper(DOC_RC_Helper docRcHelper, int? isnReply)
    {
      _helper = docRcHelper;
      // _isnReply must be set before the Search below, because CanView reads FilterResolution,
      // which queries by it.
      _isnReply = isnReply;

      var query = new Query<SEV_REPORT_Entity>();
      query.SetCriterion(r => r.ISN_DOC, _docHelper.DocRc.ISN_DOC);
      query.SetCriterion(r => r.KIND_DOC, (int)_docHelper.DocRc.KIND_DOC);

      _reportList = EntityHelper.Search(query)
        .Where(r => CanView(r))
        .ToList();

      _reportListFilteredByID = _reportList;
    }

    public SEV_REPORT_Helper(PRJ_RC_Helper prjRcHelper)
    {
      // _isnReply stays null here, so FilterResolution is null and no reply filter applies.
      _helper = prjRcHelper;

      var query = new Query<SEV_REPORT_Entity>();
      query.SetCriterion(r => r.ISN_DOC, _prjHelper.PrjRc.ISN_PRJ);
      query.SetCriterion(r => r.KIND_DOC, 7);

      _reportList = EntityHelper.Search(query).ToList();
      _reportListFilteredByID = _reportList;
    }

    /// <summary>
    /// Each cast fits one constructor only: _docHelper throws when _helper is not a DOC_RC_Helper,
    /// and _prjHelper when it is not a PRJ_RC_Helper.
    /// </summary>
    private DOC_RC_Helper _docHelper => (DOC_RC_Helper)_helper;
    private PRJ_RC_Helper _prjHelper => (PRJ_RC_Helper)_helper;

    public IEnumerable<object> PARTICIPANT_List
    {
      get
      {
        if (_participantList == null)
        {
          // Keys join a prefix with the citizen ISN, or with the organization DUE when no citizen
          // is set; for example, ISN_CITIZEN 42 gives "CITIZEN.ISN_CITIZEN#42". The title comes
          // from the group's first report, through the reference that the key's prefix picks, and
          // is loaded only when the result is enumerated.
          _participantList = _reportList
            .GroupBy(r => r.ISN_CITIZEN.HasValue ? CitizenIDPrefix + r.ISN_CITIZEN.Value.ToString() : OrganizationIDPrefix + r.DUE_ORGANIZ)
            .Select(g => new TitleValue<string, string>(g.Key, g.Key.StartsWith(CitizenIDPrefix) ? g.First().CITIZEN_Ref.Entity.CLASSIF_NAME : g.First().ORGANIZ_Ref.Entity.CLASSIF_NAME));
        }
        return _participantList;
      }
    }

    public RESOLUTION_Entity FilterResolution
    {
      get
      {
        if (_filterResolution == null && _isnReply.HasValue)
        {
          var query = new Query<RESOLUTION_Entity>();
          // Takes the first resolution that has a reply whose ISN_REPLY equals _isnReply.
          query.SetCriterion(r => r.REPLY_List[0].ISN_REPLY, _isnReply);

          _filterResolution = EntityHelper.Search(query).FirstOrDefault();
        }
        return _filterResolution;
      }
    }

    public IEnumerable<string> GetReportGroupList(string ID)
    {
      if (ID.StartsWith(CitizenIDPrefix))
      {
        _reportListFilteredByID = _reportList.Where(r => r.ISN_CITIZEN.HasValue && CitizenIDPrefix + r.ISN_CITIZEN == ID).ToList();
      }
      if (ID.StartsWith(OrganizationIDPrefix))
      {
        _reportListFilteredByID = _reportList.Where(r => (!string.IsNullOrEmpty(r.DUE_ORGANIZ)) && OrganizationIDPrefix + r.DUE_ORGANIZ == ID).ToList();
      }

      // Groups are ordered by GetGroupDate and returned as their RETURN_ID keys, which
      // GetReportList takes next.
      IEnumerable<IGrouping<string, SEV_REPORT_Entity>> groupList = _reportListFilteredByID
        .GroupBy(r => r.RETURN_ID)
        .OrderBy(g => GetGroupDate(g));

      return groupList.Select(g => g.Key);
    }
    public IEnumerable<SEV_REPORT_Entity> GetReportList(string returnID)
    {
      // Sorts by the event's WEIGHT, then date, then ISN_REPORT, so ties keep a fixed order.
      var reportList = _reportListFilteredByID.Where(r => r.RETURN_ID == returnID)
        .OrderBy(r => r.REPORT_EVENT_Ref.Entity.WEIGHT)
        .ThenBy(r => r.EVENT_DATE)
        .ThenBy(r => r.ISN_REPORT);

      return reportList;
    }

    private DateTime GetGroupDate(IGrouping<string, SEV_REPORT_Entity> group)
    {
      // A report with event ISN 1 dates the group; without one, the earliest EVENT_DATE does.
      SEV_REPORT_Entity report = group.
        FirstOrDefault(r => r.ISN_REPORT_EVENT == 1);
      if (report != null)
      {
        return report.EVENT_DATE;
      }
      else
      {
        return group.Min(r => r.EVENT_DATE);
      }
    }

    private bool CanView(SEV_REPORT_Entity entity)
    {
      bool canFilter = true;
      bool canView = true;

      // Only entries that have a resolution and event 101 or 102 are checked against that
      // resolution's rights.
      if (entity.ISN_RESOLUTION.HasValue)
      {
        if (entity.ISN_REPORT_EVENT == 101 || entity.ISN_REPORT_EVENT == 102)
        {
          canView = CanViewResolution(new RESOLUTION_Ref(entity.ISN_RESOLUTION.Value).Entity);
        }
      }

      if (FilterResolution != null)
      {
        // Keeps the entry only if some reply of the filter resolution has a person whose
        // DUE_ORGANIZ equals the entry's.
        canFilter = FilterResolution.REPLY_List.Exists(r => r.PERSON_Ref.Entity.DUE_ORGANIZ == entity.DUE_ORGANIZ);
      }
      return canView && canFilter;
    }

    private bool CanViewResolution(RESOLUTION_Entity entity)
    {
      bool canView = false;
      if (entity != null)
      {
        // A resolution passes when no filter is set or it is the filter resolution, and its own
        // helper allows viewing; a null entity is hidden.
        bool canFilter = FilterResolution == null || entity.ISN_RESOLUTION == FilterResolution.ISN_RESOLUTION;
        canView = _docHelper.CreateResolutionHelper(entity).CanView() && canFilter;
      }
      return canView;
    }
  }
}
