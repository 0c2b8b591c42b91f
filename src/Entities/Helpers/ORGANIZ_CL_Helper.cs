/*
 * Creates a new organization node under a parent classifier entry and exposes its current contact
 * and region fields. User and Changes must be assigned before use, because their getters throw
 * while unset. Create must run before AppendNewContact or the region properties, which read
 * Organiz.
 */
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers;

public class ORGANIZ_CL_Helper: HelperBase
{
    private USER_CL_Entity _user;

    /// <summary>
    /// Reading this before assigning it throws an application error instead of returning null.
    /// </summary>
    public USER_CL_Entity User {
        get {
            if (_user == null)
            {
                throw AppTrace.Err("Не задан пользователь в SRCH_VIEW_Helper.");
            }
            return _user;
        }
        set {
            _user = value;
        }
    }

    private Changes _changes;

    /// <summary>
    /// Create and AppendNewContact read this, so it must be set first or they throw.
    /// </summary>
    public Changes Changes
    {
        get
        {
            if (_changes == null)
            {
                throw AppTrace.Err("Не задан объект Changes.");
            }
            return _changes;
        }
        set
        {
            _changes = value;
        }
    }

    public ORGANIZ_CL_Entity Organiz;

    /// <summary>
    /// Sets Organiz and, from its SpecContact, the current Contact, after marking the organization
    /// as a node.
    /// </summary>
    public ORGANIZ_CL_Entity Create(long parentIsn)
    {
        Organiz = ClassifHelper.CreateEmptyOrganization(ClassifHelper.RefByIsn<ORGANIZ_CL_Ref>(parentIsn).Entity, Changes);

        Organiz.IS_NODE = 1;
        Contact = Organiz.SpecContact;

        // One empty value row is attached. Clearing its dirty fields leaves it with no pending
        // field changes.
        AR_ORGANIZ_VALUE_Entity arValue = EntityUpdateHelper.CreateEmpty<AR_ORGANIZ_VALUE_Entity>();
        Organiz.AR_ORGANIZ_VALUE_List.Add(arValue);
        arValue._DirtyFields.Clear();

        return Organiz;
    }

    public CONTACT_Entity Contact;
    public CONTACT_Entity AppendNewContact()
    {
        return Contact = ClassifHelper.AppendContact(Organiz, Changes);
    }

    /// <summary>
    /// Empty string when the organization has no region reference.
    /// </summary>
    public string RegionName
    {
        get
        {
            if (Organiz.REGION_Ref != null)
            {
                return Organiz.REGION_Ref.Entity.CLASSIF_NAME;
            }
            return "";
        }
    }

    public string RegionValue
    {
        get
        {
            return Organiz.DUE_REGION;
        }
        set
        {
            Organiz.DUE_REGION = value;
        }
    }
}
