/*
 * Builds two lookup sequences keyed by uppercase entity names, each pairing a name with a function
 * that maps an entity to something related to it. GetDapiRefs pairs names with synchronous
 * functions: each one casts an IKeyedEntity to a specific interface and builds an EntityBaseRef
 * from one of its key fields, or returns null when the cast fails or the checked key is absent.
 * GetPapies pairs names with async functions that load a related IKeyedEntity through a
 * DataContextHelperService. The lookup is either by a fixed reference name or, for ADDRESS and
 * CLASSIF_ITEM_TAG, by the owner kind and key. Both methods are iterators, so pairs are created
 * only while a caller enumerates them, and they are created again on each enumeration.
 */
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage.Services;
using Briraria.Delo96.Api.Entities;
using Briraria.Platform.Storage;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Static and stateless apart from the five name arrays declared after GetDapiRefs, which only
    /// GetPapies reads.
    /// </summary>
    public static class PapiHeadResovers
    {
        /// <summary>
        /// Returns a sequence rather than a dictionary, so one key can appear more than once, as
        /// RESOLUTION and FOLDER do below. Every function uses an `as` cast, so an entity of the
        /// wrong type, or a null entity, yields null instead of throwing.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>> GetDapiRefs()
        {
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("AR_DESCRIPT",
                (e) =>
                {
                    IArDescript item = e as IArDescript;
                    // Runs before the null check, so it is called even when e is null or is not an
                    // IArDescript.
                    ArDictionaryManager.RunOnce();
                    if (item == null)
                        return null;
                    // The `!` only silences the nullable warning. If IsnArDescript is null,
                    // `.Value` throws InvalidOperationException, so this entry expects the key to
                    // be set.
                    return new AR_DESCRIPT_Ref(item.IsnArDescript!.Value);

                });

            // Casts to IArCategory but builds the same AR_DESCRIPT_Ref from IsnArDescript as the
            // entry above, and it calls RunOnce in the same position.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("AR_CATEGORY",
                (e) =>
                {
                    var item = e as IArCategory;
                    ArDictionaryManager.RunOnce();
                    if (item == null)
                        return null;
                    return new AR_DESCRIPT_Ref(item.IsnArDescript!.Value);

                });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("REF_FILE",
                (e) =>
                {
                    var item = e as IRefFile;
                    // IsnRefDoc is tested before the switch, so the `!.Value` in every case below
                    // only runs when the value is present.
                    if (item == null || item.IsnRefDoc == null)
                        return null;
                    // The type code picks the ref class, and every case passes the same IsnRefDoc.
                    // For example, RefFileType 5 gives PRJ_RC_Ref(IsnRefDoc), 3 gives
                    // RESOLUTION_Ref, and 8 gives USER_AUDIT_Ref.
                    switch (item.RefFileType)
                    {
                        case 1:
                            return new DOC_RC_Ref(item.IsnRefDoc!.Value);
                        case 4:
                        case 5:
                        case 6:
                        case 10:
                            return new PRJ_RC_Ref(item.IsnRefDoc!.Value);
                        case 2:
                        case 3:
                            return new RESOLUTION_Ref(item.IsnRefDoc!.Value);
                        case 9:
                            return new BUF_MESSAGE_Ref(item.IsnRefDoc!.Value);
                        case 8:
                            return new USER_AUDIT_Ref(item.IsnRefDoc!.Value);
                        case 7:
                            return new TEMP_RC_Ref(item.IsnRefDoc!.Value);
                    }
                    // Reached for any code without a case, such as 0 or 11, so those files resolve
                    // to null rather than throwing.
                    return null;
                });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("REF_LINK",
                e =>
                {
                    var item = e as IRefLink;
                    if (item == null || item.IsnRefDoc == null)
                        return null;

                    // KindDoc 1, 2 or 3 gives DOC_RC_Ref and 7 gives PRJ_RC_Ref. Any other value,
                    // such as 4, falls out of the switch and returns null.
                    switch (item.KindDoc)
                    {
                        case 1:
                        case 2:
                        case 3:
                            return new DOC_RC_Ref(item.IsnRefDoc!.Value);
                        case 7:
                            return new PRJ_RC_Ref(item.IsnRefDoc!.Value);
                    }

                    return null;
                });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("CONTACT",
                e =>
                {
                    var item = e as IContact;

                    // Only the cast is checked here. A null IsnContact makes `.Value` throw
                    // InvalidOperationException.
                    if (item == null)
                        return null;

                    return new CONTACT_Ref(item.IsnContact!.Value);
                });

            // Only owner kind 109 yields a ref here. The ADDRESS entry in GetPapies handles kind
            // 106 instead, so the two sequences cover different owner kinds.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("ADDRESS", e =>
            {
                var item = e as IAddress;
                if (item == null || item.KindOwner == null)
                    return null;
                // Switches on the nullable KindOwner directly. With KindOwner 109 and IsnOwner
                // 500, this returns CITIZEN_Ref(500), and any other kind returns null.
                switch (item.KindOwner)
                {
                    case 109: // citizen
                        // IsnOwner is not checked before `.Value`, so a kind-109 row with a null
                        // owner throws.
                        return new CITIZEN_Ref(item.IsnOwner!.Value);
                }
                return null;
            });

            // Uses the same owner-kind rule as ADDRESS. GetPapies has a separate CLASSIF_ITEM_TAG
            // entry for kinds 104, 106 and 107.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("CLASSIF_ITEM_TAG", e =>
            {
                var item = e as IClassifItemTag;

                if (item == null || item.KindOwner == null)
                    return null;
                switch (item.KindOwner)
                {
                    case 109: // citizen
                        return new CITIZEN_Ref(item.IsnOwner!.Value);
                }
                return null;
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_PARMS", e =>
            {
                var item = e as IUserParms;
                // The null-conditional covers both a failed cast and a missing owner in one test.
                if (item?.IsnUserOwner == null)
                    return null;
                // The owner value -99 gives a SYS_PARMS_Ref with no key. Any other value, for
                // example 42, gives USER_CL_Ref(42).
                if (item.IsnUserOwner == -99)
                    return new SYS_PARMS_Ref();
                else
                    return new USER_CL_Ref(item.IsnUserOwner.Value);
            });

            // The first of two RESOLUTION entries, which points to RESOLUTION_Ref through
            // IsnResolution. Enumeration yields it before the next entry.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("RESOLUTION", e =>
            {
                var item = e as IResolution;
                if (item == null || item.IsnResolution == null)
                    return null;
                return new RESOLUTION_Ref(item.IsnResolution.Value);
            });

            // The second RESOLUTION entry reads IsnRefDoc and returns DOC_RC_Ref. A caller that
            // walks every pair gets both refs for one resolution, each guarded by its own null
            // test.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("RESOLUTION", e =>
            {
                var item = e as IResolution;
                if (item == null || item.IsnRefDoc == null)
                    return null;
                return new DOC_RC_Ref(item.IsnRefDoc.Value);
            });

            // DOSSIER and the DOS_ACL, DOS_DOC, DOS_JOURNAL and DOS_RUBRIC entries below all map
            // to DOSSIER_Ref from IsnDossier. They check only the cast, so a null IsnDossier
            // throws at `.Value`.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("DOSSIER", e =>
            {
                var item = e as IDossier;
                if (item == null)
                    return null;

                return new DOSSIER_Ref(item.IsnDossier!.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("DOS_ACL", e =>
            {
                var item = e as IDosAcl;
                if (item == null)
                    return null;

                return new DOSSIER_Ref(item.IsnDossier!.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("DOS_DOC", e =>
            {
                var item = e as IDosDoc;
                if (item == null)
                    return null;

                return new DOSSIER_Ref(item.IsnDossier!.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("DOS_JOURNAL", e =>
            {
                var item = e as IDosJournal;
                if (item == null)
                    return null;

                return new DOSSIER_Ref(item.IsnDossier!.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("DOS_RUBRIC", e =>
            {
                var item = e as IDosRubric;
                if (item == null)
                    return null;

                return new DOSSIER_Ref(item.IsnDossier!.Value);
            });

            // This entry and those through USER_AUTH_EXTERNAL_ID share one shape: cast, then
            // return null unless IsnLclassif has a value, then return USER_CL_Ref from it.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USERSECUR", e =>
            {
                var item = e as IUserSecur;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_FILESECUR", e =>
            {
                var item = e as IUserFilesecur;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USERDEP", e =>
            {
                var item = e as IUserDep;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_TECH", e =>
            {
                var item = e as IUserTech;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_ORGANIZ", e =>
            {
                var item = e as IUserOrganiz;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USERCARD", e =>
            {
                var item = e as IUserCard;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_CABINET", e =>
            {
                var item = e as IUserCabinet;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_CARD_DOCGROUP", e =>
            {
                var item = e as IUserCardDocgroup;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_RIGHT_DOCGROUP", e =>
            {
                var item = e as IUserRightDocgroup;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_DOCGROUP_ACCESS", e =>
            {
                var item = e as IUserDocgroupAccess;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_AUTH_EXTERNAL_ID", e =>
            {
                var item = e as IUserAuthExternalId;
                if (item?.IsnLclassif == null)
                    return null;

                return new USER_CL_Ref(item.IsnLclassif.Value);
            });

            // This entry and those through NTFY_USER_EMAIL follow the same pattern as the group
            // above, but read the key from IsnUser instead of IsnLclassif.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_EDIT_ORG_TYPE", e =>
            {
                var item = e as IUserEditOrgType;
                if (item?.IsnUser == null)
                    return null;

                return new USER_CL_Ref(item.IsnUser.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("STTEXT_CONTROL", e =>
            {
                var item = e as ISttextControl;
                if (item?.IsnUser == null)
                    return null;

                return new USER_CL_Ref(item.IsnUser.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_VIEW", e =>
            {
                var item = e as IUserView;
                if (item?.IsnUser == null)
                    return null;

                return new USER_CL_Ref(item.IsnUser.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_CERTIFICATE", e =>
            {
                var item = e as IUserCertificate;
                if (item?.IsnUser == null)
                    return null;

                return new USER_CL_Ref(item.IsnUser.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_SRCH_GROUP", e =>
            {
                var item = e as IUserSrchGroup;
                if (item?.IsnUser == null)
                    return null;

                return new USER_CL_Ref(item.IsnUser.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("USER_REQUEST", e =>
            {
                var item = e as IUserRequest;
                if (item?.IsnUser == null)
                    return null;

                return new USER_CL_Ref(item.IsnUser.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("NTFY_USER_EMAIL", e =>
            {
                var item = e as INtfyUserEmail;
                if (item?.IsnUser == null)
                    return null;

                return new USER_CL_Ref(item.IsnUser.Value);
            });

            // CITIZEN_STATUS, AR_CITIZEN_VALUE and CITIZEN_EMAIL all return CITIZEN_Ref from
            // IsnCitizen. A missing key returns null rather than throwing.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("CITIZEN_STATUS", e =>
            {
                var item = e as ICitizenStatus;
                if (item?.IsnCitizen == null)
                    return null;

                return new CITIZEN_Ref(item.IsnCitizen.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("AR_CITIZEN_VALUE", e =>
            {
                var item = e as IArCitizenValue;
                if (item?.IsnCitizen == null)
                    return null;

                return new CITIZEN_Ref(item.IsnCitizen.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("CITIZEN_EMAIL", e =>
            {
                var item = e as ICitizenEmail;
                if (item?.IsnCitizen == null)
                    return null;

                return new CITIZEN_Ref(item.IsnCitizen.Value);
            });

            // This entry and those through AR_RC_VALUE all produce DOC_RC_Ref. Each reads its own
            // key field (IsnRefDoc, IsnDocInp, IsnDocOut, IsnDoc or IsnRc), and the field name
            // differs from entry to entry.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("REF_RUBRIC", e =>
            {
                var item = e as IRefRubric;
                if (item?.IsnRefDoc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnRefDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("REF_CORRESP", e =>
            {
                // Uses the incoming-document key IsnDocInp. REF_VISA and REF_SOISP below read
                // IsnDocOut instead.
                var item = e as IRefCorresp;
                if (item?.IsnDocInp == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDocInp.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("REF_VISA", e =>
            {
                var item = e as IRefVisa;
                if (item?.IsnDocOut == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDocOut.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("REF_SOISP", e =>
            {
                var item = e as IRefSoisp;
                if (item?.IsnDocOut == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDocOut.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("REF_SEND", e =>
            {
                var item = e as IRefSend;
                if (item?.IsnRefDoc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnRefDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("FORWARD", e =>
            {
                var item = e as IForward;
                if (item?.IsnDoc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("DOC_SIGN", e =>
            {
                var item = e as IDocSign;
                if (item?.IsnDoc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("DOC_WHO", e =>
            {
                var item = e as IDocWho;
                if (item?.IsnDoc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("REF_LETTER", e =>
            {
                var item = e as IRefLetter;
                if (item?.IsnDocInp == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDocInp.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("JOURNAL", e =>
            {
                var item = e as IJournal;
                if (item?.IsnDoc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("ACQUAINTANCE", e =>
            {
                var item = e as IAcquaintance;
                if (item?.IsnDoc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("REF_ACCESS_CARD", e =>
            {
                var item = e as IRefAccessCard;
                if (item?.IsnRefDoc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnRefDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("DOC_EXE", e =>
            {
                var item = e as IDocExe;
                if (item?.IsnDoc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("AR_RC_VALUE", e =>
            {
                var item = e as IArRcValue;
                if (item?.IsnRc == null)
                    return null;

                return new DOC_RC_Ref(item.IsnRc.Value);
            });

            // This entry and those through AR_PRJ_VALUE produce PRJ_RC_Ref, each from its own key
            // field (IsnRefPrj, IsnRefDoc or IsnPrj).
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("PRJ_REF_RUBRIC", e =>
            {
                var item = e as IPrjRefRubric;
                if (item?.IsnRefPrj == null)
                    return null;

                return new PRJ_RC_Ref(item.IsnRefPrj.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("PRJ_REF_SEND", e =>
            {
                var item = e as IPrjRefSend;
                if (item?.IsnRefDoc == null)
                    return null;

                return new PRJ_RC_Ref(item.IsnRefDoc.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("PRJ_VISA_SIGN", e =>
            {
                var item = e as IPrjVisaSign;
                if (item?.IsnPrj == null)
                    return null;

                return new PRJ_RC_Ref(item.IsnPrj.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("PRJ_EXEC", e =>
            {
                var item = e as IPrjExec;
                if (item?.IsnPrj == null)
                    return null;

                return new PRJ_RC_Ref(item.IsnPrj.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("PRJ_FORUM", e =>
            {
                var item = e as IPrjForum;
                if (item?.IsnPrj == null)
                    return null;

                return new PRJ_RC_Ref(item.IsnPrj.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("PRJ_RETURN", e =>
            {
                var item = e as IPrjReturn;
                if (item?.IsnPrj == null)
                    return null;

                return new PRJ_RC_Ref(item.IsnPrj.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("AR_PRJ_VALUE", e =>
            {
                var item = e as IArPrjValue;
                if (item?.IsnPrj == null)
                    return null;

                return new PRJ_RC_Ref(item.IsnPrj.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("PASS_STOP_LIST", e =>
            {
                // Ignores e completely, so any input, including null or an entity of another type,
                // yields a SYS_PARMS_Ref.
                return new SYS_PARMS_Ref();
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("AR_VALUE_LIST", e =>
            {
                // Resolves to the same AR_DESCRIPT_Ref type as the AR_DESCRIPT entry, but with a
                // null guard and without calling RunOnce.
                var item = e as IArValueList;
                if (item?.IsnArDescript == null)
                    return null;

                return new AR_DESCRIPT_Ref(item.IsnArDescript.Value);
            });

            // SRCH_VIEW_DESC, SRCH_REQ_DESC, LIST_ITEMS and STTEXT each map one key field to its
            // own ref class. A missing key returns null.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("SRCH_VIEW_DESC", e =>
            {
                var item = e as ISrchViewDesc;
                if (item?.IsnView == null)
                    return null;

                return new SRCH_VIEW_Ref(item.IsnView.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("SRCH_REQ_DESC", e =>
            {
                var item = e as ISrchReqDesc;
                if (item?.IsnRequest == null)
                    return null;

                return new SRCH_REQUEST_Ref(item.IsnRequest.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("LIST_ITEMS", e =>
            {
                var item = e as IListItems;
                if (item?.IsnList == null)
                    return null;

                return new USER_LISTS_Ref(item.IsnList.Value);
            });

            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("STTEXT", e =>
            {
                var item = e as ISttext;
                if (item?.IsnSttextList == null)
                    return null;

                return new STTEXT_LIST_Ref(item.IsnSttextList.Value);
            });

            // Maps a folder to CABINET_Ref through IsnCabinet, returning null when the cabinet key
            // is missing.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("FOLDER", e =>
            {
                var item = e as IFolder;
                if (item?.IsnCabinet == null)
                    return null;

                return new CABINET_Ref(item.IsnCabinet.Value);
            });
            
            // Has the same key and body as the entry above, so enumeration yields FOLDER twice
            // with equivalent functions.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("FOLDER", e =>
            {
                var item = e as IFolder;
                if (item?.IsnCabinet == null)
                    return null;

                return new CABINET_Ref(item.IsnCabinet.Value);
            });

            // Returns SEV_PARTICIPANT_Ref from IsnParticipant, or null when it is absent.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("SEV_PARTICIPANT_RULE", e =>
            {
                var item = e as ISevParticipantRule;
                if (item?.IsnParticipant == null)
                    return null;

                return new SEV_PARTICIPANT_Ref(item.IsnParticipant.Value);
            });

            // Returns FILE_CATEGORY_CL_Ref from IsnFileCategory, or null when it is absent.
            yield return new KeyValuePair<string, Func<IKeyedEntity, EntityBaseRef>>("DG_FILE_CATEGORY", e =>
            {
                var item = e as IDgFileCategory;
                if (item?.IsnFileCategory == null)
                    return null;

                return new FILE_CATEGORY_CL_Ref(item.IsnFileCategory.Value);
            });
        }

        /// <summary>
        /// Every name in each of these arrays becomes one GetPapies entry, and all names in one
        /// array share the same loader. Adding a name here adds a pair without any other change.
        /// </summary>
        static string[] _refFileList = new[] { "REF_FILE_EDS", "REF_FILE_ACCESS" };
        static string[] _resolutionList = new[] { "RESOLUTION_CARD", "REPLY" };
        /// <summary>
        /// CONTACT also has an entry in GetDapiRefs, which builds a CONTACT_Ref there, while here
        /// it loads an IOrganizCl.
        /// </summary>
        static string[] _organizClList = new[] { "CONTACT", "BANK_RECVISIT", "AR_ORGANIZ_VALUE" };
        static string[] _docgroupClList = new[] { "SHABLON_DETAIL", "DG_FILE_CONSTRAINT" };
        /// <summary>
        /// These names load IDocgroupCl, like the array above, but pass the reference name
        /// "Docgroup" instead of "DocgroupCl".
        /// </summary>
        static string[] _docgroupList = new[] { "DOC_DEFAULT_VALUE", "PRJ_DEFAULT_VALUE", "AR_DOCGROUP" };

        /// <summary>
        /// Yields pairs in a fixed order: first the array-driven names, then the single named
        /// entries, then the owner-kind resolvers. Each function takes the helper service as its
        /// first argument, so it holds no data context of its own.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>> GetPapies()
        {
            // The loop variable supplies only the key, and the lambda does not capture it. Both
            // names in the list therefore get loaders that behave identically.
            foreach (var refFile in _refFileList)
            {
                yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>(refFile,
                        async (d, e) => (await d.GetEntityFromReferenceAsync<IRefFile>("RefFile", e)));
            }

            foreach (var resolution in _resolutionList)
            {
                yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>(resolution,
                        async (d, e) => (await d.GetEntityFromReferenceAsync<IResolution>("Resolution", e)));
            }

            // Uses the same IResolution type as the RESOLUTION_CARD and REPLY entries, but a
            // different reference name, "ActiveResolution".
            yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>("REPEAT_RES",
                        async (d, e) => (await d.GetEntityFromReferenceAsync<IResolution>("ActiveResolution", e)));

            // Loads an IReply through the reference name "Reply".
            yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>("REMINDER",
                        async (d, e) => (await d.GetEntityFromReferenceAsync<IReply>("Reply", e)));

            // Loads an IRefRubric through the reference name "RefRubric".
            yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>("AR_RUBRIC_VALUE",
                        async (d, e) => (await d.GetEntityFromReferenceAsync<IRefRubric>("RefRubric", e)));

            foreach (var organizCl in _organizClList)
            {
                // One pair is yielded for each name in the organization list, and all of them use
                // the "OrganizCl" reference.
                yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>(organizCl,
                        async (d, e) => (await d.GetEntityFromReferenceAsync<IOrganizCl>("OrganizCl", e)));
            }

            foreach (var docgroupCl in _docgroupClList)
            {
                // Names from the document-group list share the "DocgroupCl" reference loader.
                yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>(docgroupCl,
                        async (d, e) => (await d.GetEntityFromReferenceAsync<IDocgroupCl>("DocgroupCl", e)));
            }

            foreach (var docgroup in _docgroupList)
            {
                // Uses the "Docgroup" reference name while keeping the IDocgroupCl result type.
                yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>(docgroup,
                        async (d, e) => (await d.GetEntityFromReferenceAsync<IDocgroupCl>("Docgroup", e)));
            }

            // Handles only owner kind 106, looked up by IsnNode. Returning null from this async
            // lambda produces a completed task whose result is null.
            yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>("ADDRESS", async (d, e) =>
            {
                var item = e as IAddress;
                if (item == null || item.KindOwner == null)
                    return null;
                // For KindOwner 106 and IsnOwner 300, this awaits
                // GetEntityByKeyAsync<IOrganizCl>("IsnNode", 300). Kind 109 returns null here
                // because GetDapiRefs handles it.
                switch (item.KindOwner)
                {
                    case 106: // organization
                        // Passes the nullable IsnOwner as it is, without `.Value`, so this line
                        // cannot throw for a null owner.
                        return await d.GetEntityByKeyAsync<IOrganizCl>("IsnNode", item.IsnOwner);
                }
                return null;
            });

            // Unlike the ADDRESS entry, this one covers three owner kinds, and each is looked up
            // by IsnNode in a different classifier type.
            yield return new KeyValuePair<string, Func<DataContextHelperService, IKeyedEntity, Task<IKeyedEntity>>>("CLASSIF_ITEM_TAG", async (d, e) =>
            {
                var item = e as IClassifItemTag;

                if (item == null || item.KindOwner == null)
                    return null;

                // For example, KindOwner 107 loads an IRubricCl and 104 loads an IDepartment. Kind
                // 109 or an unlisted value such as 105 returns null.
                switch (item.KindOwner)
                {
                    case 106: // organization
                        return await d.GetEntityByKeyAsync<IOrganizCl>("IsnNode", item.IsnOwner);
                    case 107: // rubric
                        return await d.GetEntityByKeyAsync<IRubricCl>("IsnNode", item.IsnOwner);
                    case 104: // department
                        return await d.GetEntityByKeyAsync<IDepartment>("IsnNode", item.IsnOwner);
                }
                // Reached for every kind without a case, including kind 109, which only
                // GetDapiRefs resolves.
                return null;
            });
        }
    }
}
