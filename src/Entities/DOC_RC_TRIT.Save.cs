/*
 * Saves a registration card and runs the database follow-ups that go with it. Save either deletes
 * the card or stores it, and which path it takes depends on the entity state. On deletion it
 * records the reason, releases the number and detaches or removes the linked projects. On add or
 * update it fixes row states, calls base.Save, writes file contents and then runs the database
 * procedures for journals, project subscriptions, access, numbering, protocol entries and per-user
 * history. SaveExportdata builds one export row for each sending whose sent state changed, using
 * the card, its signer, its executor and the recipient's address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Api.Update;

namespace Briraria.Delo96.Api.Entities
{
    internal partial class DOC_RC_TRIT : Delo96ApiTRIT
    {
        #region Сохранение

        public override void Save()
        {
            // An unchanged card skips every database call below, including the protocol and
            // storage writes.
            if (!HasChanges)
            {
                return;
            }
            // Deletion takes this branch and returns before base.Save, so none of the add or
            // update steps below run for a deleted card.
            if (Doc.IsState(EntityStateEnum.Deleted))
            {
                // The annotation built from the deletion reason is set before the delete procedure
                // runs, because the procedure is given only the document key.
                if (!string.IsNullOrEmpty(Trule.DeletionReason))
                {
                    WorkContext.Current.Head.Execute(
                            "DeletionReason_SetAnnotat",
                            Doc.ISN_DOC, Trule.GetSpecialAnnotat(Doc.ANNOTAT)
                        );
                }
                WorkContext.Current.Head.Execute(@"DOC_RC_Entity$Deleted", Doc.ISN_DOC);
                // The number is returned only when the rule asks for it, the original card had a
                // nonzero ORDER_NUM and numbering is not shared with the organization. The year
                // comes from the original DOC_DATE, not the edited one.
                if (Trule.return_num && DocOrig.ORDER_NUM != 0 && !Nc.UseOrgNum())
                {
                    WorkContext.Current.Head.Execute(@"RETURN_NUM", "R", DocOrig.DUE_DOCGROUP, DocOrig.DOC_DATE.Year, DocOrig.ORDER_NUM, "0", -1);
                }
                foreach (PRJ_RC_Entity _prjRc in PrjInDeletion)
                {
                    // A project in deletion is handled in one of two ways. Either its whole batch
                    // is deleted, or the project is returned to execution with a return record.
                    if (DeletePrjInDeletion)
                    {
                        // The batch members are loaded before PRJ_RC_Delete_Batch runs, so their
                        // refs can still be registered as changed once the rows are gone.
                        Query<PRJ_RC_Entity> prj_rcQuery = new Query<PRJ_RC_Entity>(LoadMode.RefOnly);
                        prj_rcQuery.SetCriterion(e => e.ISN_PRJ_BATCH, _prjRc.ISN_PRJ_BATCH);
                        var prj_rcItems = EntityHelper.Search<PRJ_RC_Entity>(prj_rcQuery);
                        WorkContext.Current.Head.Execute("PRJ_RC_Delete_Batch", _prjRc.ISN_PRJ_BATCH);
                        foreach (PRJ_RC_Entity prj_rc in prj_rcItems)
                        {
                            EntityHelper.RegisterChanged(prj_rc.Ref);
                        }
                    }
                    else
                    {
                        WorkContext.Current.Head.Execute(@"ReturnPrjExec", _prjRc.ISN_PRJ);
                        WorkContext.Current.Head.Execute(@"prj_save", _prjRc.ISN_PRJ);
                        // The return record gets a fresh key from SEQ_PRJ_RETURN and a fixed text
                        // saying the card was deleted.
                        WorkContext.Current.Head.Execute(@"PRJ_RETURN_Entity$Added", WorkContext.Current.Head.GetSeq("SEQ_PRJ_RETURN"), _prjRc.ISN_PRJ, "РК документа была удалена.");
                        EntityHelper.RegisterChanged(_prjRc.Ref);
                    }
                }
                return;
            }
            var first = Doc.AR_RC_VALUE_List.FirstOrDefault();
            // A first value row marked Updated that has no REAL_ISN_RC (null or 0) has never been
            // stored. It is switched to Added so that base.Save inserts it instead of updating a
            // missing row.
            if ((first != null) && (first._State == EntityStateEnum.Updated))
            {
                if ((first["REAL_ISN_RC"] == null) || (0L.Equals(first["REAL_ISN_RC"])))
                {
                    first._State = EntityStateEnum.Added;
                }
            }

            // AdjustSstuAr runs for a new card, or when the rubric list or any rubric's value list
            // has changed.
            if ((Doc._State == EntityStateEnum.Added) ||
                HasChanged(Doc.REF_RUBRIC_List) ||
                Doc.REF_RUBRIC_List.Exists(e => HasChanged(e.AR_RUBRIC_VALUE_List)))
            {
                AdjustSstuAr();
            }

            foreach (REF_RUBRIC_Entity rr1 in Doc.REF_RUBRIC_List.Where(r => !r.IsState(EntityStateEnum.Deleted)))
            {
                var first1 = rr1.AR_RUBRIC_VALUE_List.FirstOrDefault();
                // This is the same insert-instead-of-update correction for each live rubric's
                // first value row, keyed on REAL_ISN_REF_RUBRIC.
                if ((first1 != null) && (first1._State == EntityStateEnum.Updated))
                {
                    if ((first1["REAL_ISN_REF_RUBRIC"] == null) || (first1.REAL_ISN_REF_RUBRIC == 0))
                    {
                        first1._State = EntityStateEnum.Added;
                    }
                }
            }

            // Files are taken from the temporary card before base.Save, so they are stored
            // together with the card.
            RefFileHelper.TakeREF_FILEFromTEMP_RC(Entity);
            base.Save();
            // File contents and EDS contents are written only after base.Save, once the file rows
            // exist.
            foreach (REF_FILE_Entity rf in Doc.REF_FILE_List)
            {
                RefFileHelper.WriteContents(rf);
                foreach (REF_FILE_EDS_Entity rfe in rf.REF_FILE_EDS_List)
                {
                    RefFileHelper.WriteContents(rfe);
                }
            }

            if (HasChanged(Doc.JOURNAL_List))
            {
                WorkContext.Current.Head.Execute(@"UPD_JOURNAL_OWNER", Doc.ISN_DOC);
            }

            // Finds the project registration rule for this card. It matches either directly on
            // ISN_DOC or through a temporary key that the sequence map has fixed to ISN_DOC. For
            // example, a temporary isn_doc_reg mapped to 5001 matches a card whose ISN_DOC is
            // 5001.
            PRJ_RC_TRule tRule = base.TIL.OfType<PRJ_RC_TRule>().FirstOrDefault(t =>
            {
                object dt;
                return (t.isn_doc_reg == Doc.ISN_DOC ||
                        (base.TIL.SequenceMap.IsTemp(t.isn_doc_reg) && base.TIL.SequenceMap.TryGetFixed(t.isn_doc_reg, out dt) && Convert.ToInt64(dt) == Doc.ISN_DOC));
            });
            if (tRule != null)
            {
                // When a matching rule exists, the subscription is moved from the project to the
                // registered card. The rule's ObjectRef supplies ISN_PRJ, which is null if it is
                // not a PRJ_RC_Ref.
                WorkContext.Current.Head.Execute(@"NTFY_IND_SUBSCRIPTION_Prj2RegRc", (tRule.ObjectRef as PRJ_RC_Ref)?.ISN_PRJ, Doc.ISN_DOC, DbDateTime.Now);
            }

            Context_Entity current_view = Context.ViewContext();
            // A new card always uses "registr". Otherwise the rule's rc_save_mode is used, or an
            // empty string. For example, an existing card with no mode and clear_ctrl_res set
            // passes ",clear_ctrl_res".
            string acl = (Doc._State == EntityStateEnum.Added ? "registr" : (Trule.rc_save_mode ?? ""));
            if (Trule.clear_ctrl_res)
            {
                acl += ",clear_ctrl_res";
            }
            WorkContext.Current.Head.Execute(@"rc_save", Doc.ISN_DOC, Doc.KIND_DOC, current_view.CURRENT_CARD, current_view.CURRENT_CAB, acl);

            if (Doc._State == EntityStateEnum.Added)
            {
                // A number is fixed only for a new card with a positive ORDER_NUM whose document
                // group does not have COPY_NUMBER_FLAG equal to 1.
                if (Doc.ORDER_NUM > 0)
                {
                    if (DocGroup.COPY_NUMBER_FLAG != 1)
                    {
                        // Если нумерация единая с Письмами, то записываем отдел-создатель (NTFY-регион)
                        long due_dep = -1;
                        if (Nc.UseOrgNum())
                        {
                            // GetLinkedOrgFromCard fills the named output "isn_org_dep", which is
                            // read back after the call. Without shared numbering due_dep stays -1.
                            CmdArguments due_depArgs = new CmdArguments(new object[] { "due_dep", this.Context.ViewContext().CURRENT_CARD, "isn_org_dep", null });
                            WorkContext.Current.Head.Execute("GetLinkedOrgFromCard", due_depArgs);
                            due_dep = Convert.ToInt64(due_depArgs["isn_org_dep"]);
                        }

                        WorkContext.Current.Head.Execute(@"FixNumCreation", Doc.ORDER_NUM, Doc.DUE_DOCGROUP, Doc.DOC_DATE.Year, due_dep);
                    }               
                }
                // Cabinet placement rules of the document group apply to new cards only.
                ApplyPutCabRule(DocGroup.DocRules);
            }
            if (Context.UseUserParams() && Doc.IsState(EntityStateEnum.Added))
            {
                // A null SkipUserParms is treated as an empty list, so no user parameter is
                // skipped.
                this.Helper.ApplyAutoLoad2CabinetUserParms(Trule.SkipUserParms ?? new string[0]);
            }

            // Every linked document whose link row changed is marked as changed, so its side of
            // the link is refreshed as well.
            foreach (REF_LINK_Entity rl in Doc.REF_LINK_List.Where(rl => (rl._State != EntityStateEnum.None) && rl.ISN_LINKED_DOC.HasValue))
            {
                EntityHelper.RegisterChanged(rl.LINKED_Ref);
            }

            RefFileHelper.MoveReadProtFromTEMP_RC(Doc.REF_FILE_List);

            // For a new card, one WRITE_PROT entry is written for each file-deletion comment
            // gathered by the rule.
            if (Doc.IsState(EntityStateEnum.Added) && Trule != null && Trule.ForLoggingFileDeletion != null)
            {
                foreach (string comment in Trule.ForLoggingFileDeletion)
                {
                    WorkContext.Current.Head.Execute("WRITE_PROT",
                        new CmdArguments
                        {
                            { "aTable_Id", "D" },
                            { "aOper_Id", "U" },
                            { "aSuboper_Id", "D" },
                            { "aOper_Describe", "FIL" },
                            { "aRef_Isn", Doc.ISN_DOC },
                            { "aOper_Comment", comment }
                        });
                }
            }
            // For a new incoming card the plan date is computed from the organization of the first
            // correspondent of kind 1, falling back to the document group. Only a protocol entry
            // is written when it differs from PLAN_DATE; PLAN_DATE itself is not changed here.
            if (Doc.IsState(EntityStateEnum.Added) && (Doc.KIND_DOC == KIND_DOC.INP)) 
            {
                DateTime? datePlan = null;

                REF_CORRESP_Entity rcp = Doc.REF_CORRESP_List.FirstOrDefault(c => c.CORRESP_KIND == 1);
                if (rcp != null && rcp.DUE_ORGANIZ != null)
                {
                    datePlan = ClassifHelper.GetDateFromOrganiz(rcp.DUE_ORGANIZ, Doc.DOC_DATE);
                }
                if (!datePlan.HasValue)
                {
                    datePlan = ClassifHelper.GetDateFromDocgroup(Doc.DUE_DOCGROUP, Doc.DOC_DATE);
                }
                if (datePlan.HasValue)
                {
                    if (Doc.PLAN_DATE != datePlan)
                    {
                        WorkContext.Current.Head.Execute("WRITE_PROT",
                            new CmdArguments
                            {
                                { "aTable_Id", "D" },
                                { "aOper_Id", "U" },
                                { "aSuboper_Id", "U" },
                                { "aOper_Describe", "PLN" },
                                { "aRef_Isn", Doc.ISN_DOC },
                                { "aOper_Comment", "" }
                            });
                    }
                }
            }
            // For a new outgoing card, the executors and signers are remembered per user as
            // DUE_PERSON values ordered by ORDERNUM and joined with "|". For example, ORDERNUM 2
            // "A" and ORDERNUM 1 "B" give "B|A".
            if (Doc.IsState(EntityStateEnum.Added) && Doc.KIND_DOC == KIND_DOC.OUT && ContextUser != null)
            {
                CUSTOM_STORAGE_Helper.SaveSingle(
                        "PreviousRc.Executors#" + ContextUser.ISN_LCLASSIF,
                        string.Join("|", Doc.DOC_EXE_List.OrderBy(itm => itm.ORDERNUM).Select(itm => itm.DUE_PERSON)),
                        125,
                        "ISN#" + ContextUser.ISN_LCLASSIF
                );
                CUSTOM_STORAGE_Helper.SaveSingle(
                        "PreviousRc.Signers#" + ContextUser.ISN_LCLASSIF,
                        string.Join("|", Doc.DOC_SIGN_List.OrderBy(itm => itm.ORDERNUM).Select(itm => itm.DUE_PERSON)),
                        125,
                        "ISN#" + ContextUser.ISN_LCLASSIF
                );
            }
        }

        private void SaveExportdata()
        {
            // The signer and executor data, their departments and the association id are looked up
            // once, at the first sending that qualifies, and are shared by all later rows.
            bool anyDataAdded = false;
            DEPARTMENT_Entity vis = null;
            DEPARTMENT_Entity son = null;
            DEPARTMENT_Entity ispEN = null;
            DEPARTMENT_Entity ispRU = null;
            string globalId = null;
            foreach (REF_SEND_Entity snd in from s in Doc.REF_SEND_List where s._State != EntityStateEnum.None select s)
            {
                // An added sending has no original. Any other sending is matched to the original
                // row by ISN_REF_SEND.
                REF_SEND_Entity @origSnd = ((snd._State == EntityStateEnum.Added) ? null : (from e in DocOrig.REF_SEND_List where e.ISN_REF_SEND == snd.ISN_REF_SEND select e).FirstOrDefault());
                REF_SEND_Entity sndRec = snd;
                int state;
                // State 1 means the sending now has a SEND_DATE that the original lacked.
                if (snd.SEND_DATE.HasValue && ((origSnd == null) || !origSnd.SEND_DATE.HasValue))
                {
                    state = 1;
                }
                else
                {
                    // State 2 means a previously dated sending was deleted or lost its date. Any
                    // other change produces no export row.
                    if (origSnd == null || origSnd.SEND_DATE == null)
                    {
                        continue;
                    }
                    if (snd._State != EntityStateEnum.Deleted && snd.SEND_DATE != null)
                    {
                        continue;
                    }
                    state = 2;
                    // For a removal, the original row's data is exported, because the current row
                    // may already be cleared.
                    sndRec = origSnd;
                }
                // Only SENDING_TYPE 1 is exported, and only when the delivery type does not have
                // E_SENDING_FLAG 1. A null type counts as 0.
                if (((sndRec.SENDING_TYPE ?? 0) != 1) || ((sndRec.ISN_DELIVERY != null) && (sndRec.DELIVERY_Ref.Entity?.E_SENDING_FLAG == 1)))
                {
                    continue;
                }

                if (!anyDataAdded)
                {
                    vis = Doc.DOC_SIGN_List.FirstOrDefault((DOC_SIGN_Entity e) => e.ORDERNUM == 1)?.PERSON_Ref?.Entity;
                    // The top department is the DUE cut after the first '.' at index 2 or later.
                    // For example, "0.2A.3B." gives IndexOf 4, and Remove(5) leaves "0.2A.". If
                    // there is no such dot, the whole DUE is used.
                    son = (vis != null && vis.DUE.Length > 2) ? new DEPARTMENT_Ref((vis.DUE.IndexOf('.', 2) > 0) ? vis.DUE.Remove(vis.DUE.IndexOf('.', 2) + 1) : vis.DUE).Entity : null;

                    ispEN = Doc.DOC_EXE_List.FirstOrDefault((DOC_EXE_Entity e) => e.ORDERNUM == 1)?.PERSON_Ref?.Entity;
                    ispRU = (ispEN != null && ispEN.DUE.Length > 2) ? new DEPARTMENT_Ref((ispEN.DUE.IndexOf('.', 2) > 0) ? ispEN.DUE.Remove(ispEN.DUE.IndexOf('.', 2) + 1) : ispEN.DUE).Entity : null;

                    SEV_ASSOCIATION_Ref sevRef = new SEV_ASSOCIATION_Ref("ISN#" + Doc.ISN_DOC.ToString(), "DOC_RC");
                    SEV_ASSOCIATION_Entity ent = sevRef.Entity;
                    // A missing association is created with a new GUID and saved at once through
                    // its own Changes, so that GLOBAL_ID exists for the export.
                    if (ent == null)
                    {
                        ent = new SEV_ASSOCIATION_Entity
                        {
                            OBJECT_ID = sevRef.OBJECT_ID,
                            OBJECT_NAME = sevRef.OBJECT_NAME,
                            GLOBAL_ID = Guid.NewGuid().ToString()
                        };
                        Changes change = new Changes();
                        change.Put(ent);
                        change.Save();
                    }

                    globalId = ent?.GLOBAL_ID;
                    anyDataAdded = true;
                }

                DELIVERY_CL_Entity del = sndRec.DELIVERY_Ref?.Entity;
                CITIZEN_Entity cti = sndRec.CITIZEN_Ref?.Entity;
                ORGANIZ_CL_Entity org = sndRec.ORGANIZ_Ref?.Entity;
                // The address is looked up by ISN_ADDRESS in the organization's addresses, or in
                // the citizen's if there is no organization. An ISN_ADDRESS of null or 0 means no
                // address.
                ADDRESS_Entity ooo = ((sndRec.ISN_ADDRESS ?? 0) == 0) ? null : (org?.ADDRESS_List ?? cti?.ADDRESS_List)?.FirstOrDefault((ADDRESS_Entity e) => e.ISN_ADDRESS == sndRec.ISN_ADDRESS.Value);
                REGION_CL_Entity region = ooo?.REGION_Ref?.Entity;
                string country = null;
                string northWest = null;
                if (region != null)
                {
                    // Collects the region's DUE and its ancestors' DUEs while they are longer than
                    // 2. Each is prefixed with "|", so with one ancestor src is "|D2|D1", and
                    // Substring(1) gives the criterion "D2|D1".
                    string parentDue = region.DUE;
                    string src = String.Empty;
                    while (parentDue.Length > 2)
                    {
                        src = src + "|" + parentDue;
                        parentDue = ClassifTree.GetParentDue(parentDue);
                    }

                    Query<REGION_CL_Entity> q = new Query<REGION_CL_Entity>(LoadMode.Full);
                    q.SetCriterion(e => e.DUE, src.Substring(1));
                    // Ascending DUE order puts the top-level region first in vs.
                    q.SA.OrderBy = "DUE ASC";
                    List<REGION_CL_Entity> vs = EntityHelper.Search<REGION_CL_Entity>(q);
                    // If the top region's NOTE is "Россия", the country is that text and the top
                    // region stays in the path. Otherwise the top region's name becomes the
                    // country and is dropped from the path. The remaining names are joined with
                    // "/".
                    if ("Россия".Equals(vs[0].NOTE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        country = "Россия";
                    }
                    else
                    {
                        country = vs[0].CLASSIF_NAME;
                        vs.RemoveRange(0, 1);
                    }

                    northWest = string.Join("/", vs.Select(e => e.CLASSIF_NAME));
                }

                string _v = snd.DUE_SENDING_DEP;
                // An empty sending department is fetched from the database, but only for a sending
                // that was not deleted.
                if (string.IsNullOrEmpty(_v) && snd._State != EntityStateEnum.Deleted)
                {
                    object fetch = WorkContext.Current.Head.FetchScalar("Get_DUE_SENDING_DEP", snd.ISN_REF_SEND);
                    if (fetch != null && !(fetch is DBNull))
                    {
                        _v = fetch.ToString();
                    }
                }
                // The organization linked to the sending department is resolved only for sendings
                // that were not deleted.
                ORGANIZ_CL_Entity org2 = ((snd._State != EntityStateEnum.Deleted && !string.IsNullOrEmpty(_v)) ? ClassifHelper.GetOrganizationLinkFromDepartment(_v)?.Entity : null);
                // The note is cut to FREE_NUM_MAX_LENGTH characters, and a missing INS_DATE
                // becomes the current time. The recipient's key and names come from the
                // organization when there is one, otherwise from the citizen.
                WorkContext.Current.Head.Execute(@"EXPORTDATA_ADD", state, sndRec.ISN_REF_SEND, del?.CLASSIF_NAME, del?.ISN_LCLASSIF, sndRec.SEND_DATE,
                    sndRec.NOTE?.Substring(0, Math.Min(FREE_NUM_MAX_LENGTH, sndRec.NOTE.Length)), sndRec.CONSISTS, Doc.ISN_DOC, Doc.FREE_NUM, Doc.DOC_DATE, Doc.INS_DATE ?? DbDateTime.Now,
                    DocGroup.CLASSIF_NAME, DocGroup.DOCGROUP_INDEX, Doc.DUE_DOCGROUP, Securlevel.GRIF_NAME, Doc.CONSISTS, vis?.CLASSIF_NAME, vis?.ISN_NODE.ToString(), son?.CLASSIF_NAME,
                    ispEN?.CLASSIF_NAME, ispRU?.CLASSIF_NAME, org?.ISN_NODE ?? cti.ISN_CITIZEN, org != null ? org.FULLNAME : cti.CITIZEN_SURNAME, ooo?.ZIPCODE, ooo?.ADDRES, ooo?.SETTLEMENT,
                    northWest, country, sndRec.SEND_PERSON, org != null ? org.CLASSIF_NAME : cti.CITIZEN_SURNAME, org2?.ISN_NODE, org2?.CLASSIF_NAME, globalId);
            }
        }

        #endregion //Сохранение
    }
}
