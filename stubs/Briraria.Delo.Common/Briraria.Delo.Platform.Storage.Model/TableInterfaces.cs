// Replacement for the framework library Briraria.Delo.Platform.Storage (not served by any
// registry): the typed rows of the storage model. Each interface is one table (IRefFile is
// REF_FILE); each property is one column (IsnRefDoc is ISN_REF_DOC). KeyedRow makes a row
// object for any of them.
namespace Briraria.Delo.Platform.Storage.Model
{
    /// <summary>A row of a table of the storage model.</summary>
    public interface IKeyedEntity
    {
    }

    public interface IAcquaintance : IKeyedEntity
    {
        long? IsnDoc { get; }
    }

    public interface IAddress : IKeyedEntity
    {
        long? IsnOwner { get; }
        int? KindOwner { get; }
    }

    public interface IArCategory : IKeyedEntity
    {
        long? IsnArDescript { get; }
    }

    public interface IArCitizenValue : IKeyedEntity
    {
        long? IsnCitizen { get; }
    }

    public interface IArDescript : IKeyedEntity
    {
        long? IsnArDescript { get; }
    }

    public interface IArPrjValue : IKeyedEntity
    {
        long? IsnPrj { get; }
    }

    public interface IArRcValue : IKeyedEntity
    {
        long? IsnRc { get; }
    }

    public interface IArValueList : IKeyedEntity
    {
        long? IsnArDescript { get; }
    }

    public interface ICitizenEmail : IKeyedEntity
    {
        long? IsnCitizen { get; }
    }

    public interface ICitizenStatus : IKeyedEntity
    {
        long? IsnCitizen { get; }
    }

    public interface ICitizen : IKeyedEntity
    {
    }

    public interface IClassifItemTag : IKeyedEntity
    {
        long? IsnOwner { get; }
        int? KindOwner { get; }
    }

    public interface IContact : IKeyedEntity
    {
        long? IsnContact { get; }
    }

    public interface IDepartment : IKeyedEntity
    {
    }

    public interface IDgFileCategory : IKeyedEntity
    {
        long? IsnFileCategory { get; }
    }

    public interface IDocExe : IKeyedEntity
    {
        long? IsnDoc { get; }
    }

    public interface IDocSign : IKeyedEntity
    {
        long? IsnDoc { get; }
    }

    public interface IDocWho : IKeyedEntity
    {
        long? IsnDoc { get; }
    }

    public interface IDocgroupCl : IKeyedEntity
    {
    }

    public interface IDosAcl : IKeyedEntity
    {
        long? IsnDossier { get; }
    }

    public interface IDosDoc : IKeyedEntity
    {
        long? IsnDossier { get; }
    }

    public interface IDosJournal : IKeyedEntity
    {
        long? IsnDossier { get; }
    }

    public interface IDosRubric : IKeyedEntity
    {
        long? IsnDossier { get; }
    }

    public interface IDossier : IKeyedEntity
    {
        long? IsnDossier { get; }
    }

    public interface IFolder : IKeyedEntity
    {
        long? IsnCabinet { get; }
    }

    public interface IForward : IKeyedEntity
    {
        long? IsnDoc { get; }
    }

    public interface IJournal : IKeyedEntity
    {
        long? IsnDoc { get; }
    }

    public interface IListItems : IKeyedEntity
    {
        long? IsnList { get; }
    }

    public interface INtfyUserEmail : IKeyedEntity
    {
        long? IsnUser { get; }
    }

    public interface IOrganizCl : IKeyedEntity
    {
    }

    public interface IPrjExec : IKeyedEntity
    {
        long? IsnPrj { get; }
    }

    public interface IPrjForum : IKeyedEntity
    {
        long? IsnPrj { get; }
    }

    public interface IPrjRefRubric : IKeyedEntity
    {
        long? IsnRefPrj { get; }
    }

    public interface IPrjRefSend : IKeyedEntity
    {
        long? IsnRefDoc { get; }
    }

    public interface IPrjReturn : IKeyedEntity
    {
        long? IsnPrj { get; }
    }

    public interface IPrjVisaSign : IKeyedEntity
    {
        long? IsnPrj { get; }
    }

    public interface IRefAccessCard : IKeyedEntity
    {
        long? IsnRefDoc { get; }
    }

    public interface IRefCorresp : IKeyedEntity
    {
        long? IsnDocInp { get; }
    }

    public interface IRefFile : IKeyedEntity
    {
        long? IsnRefDoc { get; }
        int? RefFileType { get; }
    }

    public interface IRefLetter : IKeyedEntity
    {
        long? IsnDocInp { get; }
    }

    public interface IRefLink : IKeyedEntity
    {
        long? IsnRefDoc { get; }
        int? KindDoc { get; }
    }

    public interface IRefRubric : IKeyedEntity
    {
        long? IsnRefDoc { get; }
    }

    public interface IRefSend : IKeyedEntity
    {
        long? IsnRefDoc { get; }
    }

    public interface IRefSoisp : IKeyedEntity
    {
        long? IsnDocOut { get; }
    }

    public interface IRefVisa : IKeyedEntity
    {
        long? IsnDocOut { get; }
    }

    public interface IReply : IKeyedEntity
    {
    }

    public interface IResolution : IKeyedEntity
    {
        long? IsnRefDoc { get; }
        long? IsnResolution { get; }
    }

    public interface IRubricCl : IKeyedEntity
    {
    }

    public interface ISevParticipantRule : IKeyedEntity
    {
        long? IsnParticipant { get; }
    }

    public interface ISrchReqDesc : IKeyedEntity
    {
        long? IsnRequest { get; }
    }

    public interface ISrchViewDesc : IKeyedEntity
    {
        long? IsnView { get; }
    }

    public interface ISttext : IKeyedEntity
    {
        long? IsnSttextList { get; }
    }

    public interface ISttextControl : IKeyedEntity
    {
        long? IsnUser { get; }
    }

    public interface IUserAuthExternalId : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserCabinet : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserCard : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserCardDocgroup : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserCertificate : IKeyedEntity
    {
        long? IsnUser { get; }
    }

    public interface IUserDep : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserDocgroupAccess : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserEditOrgType : IKeyedEntity
    {
        long? IsnUser { get; }
    }

    public interface IUserFilesecur : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserOrganiz : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserParms : IKeyedEntity
    {
        long? IsnUserOwner { get; }
    }

    public interface IUserRequest : IKeyedEntity
    {
        long? IsnUser { get; }
    }

    public interface IUserRightDocgroup : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserSecur : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserSrchGroup : IKeyedEntity
    {
        long? IsnUser { get; }
    }

    public interface IUserTech : IKeyedEntity
    {
        long? IsnLclassif { get; }
    }

    public interface IUserView : IKeyedEntity
    {
        long? IsnUser { get; }
    }

}
