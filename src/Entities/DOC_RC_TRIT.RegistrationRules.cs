/*
 * Applies a document group's default-value rule set to the registration card in Doc. It sets a
 * control date, adds forwarding addressees, adds journal entries and a nomenclature journal entry,
 * picks the registration card and cabinet, and marks access cards as held.
 * ProcessRegistrationRules runs the steps in a fixed order. The journal rule can copy
 * FORWARD_List, and the card/cabinet rule reads FORWARD_List[0], so forwarding has to run before
 * both. Every step reads and changes the shared Doc and goes through Helper. FixPrimaryKey swaps
 * temporary keys in two child entity types for their fixed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{
    internal partial class DOC_RC_TRIT : Delo96ApiTRIT
    {
        /// <summary>
        /// Collects addressees from the rule's sources, then forwards the document to each one not
        /// yet in FORWARD_List. With registerMode false, only the author-based source is used; the
        /// user list, signers and executors are skipped.
        /// </summary>
        private void ApplyForwardingRule(DOC_DEFAULT_VALUE_Helper rule, bool registerMode = true)
        {
            var addresats = new List<DEPARTMENT_Ref>();

            if (registerMode)
            {
                if (rule.FORWARD_ISN_LIST_DEP_W.HasValue)
                {
                    addresats.AddRange(ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
                        new USER_LISTS_Ref(rule.FORWARD_ISN_LIST_DEP_W.Value)));
                }

                if (rule.FORWARD_SIGN_W)
                {
                    // Only signers whose DUE_PERSON begins with "0." are added.
                    addresats.AddRange(Doc.DOC_SIGN_List.Where(s => s.DUE_PERSON.StartsWith("0.")).Select(it => it.PERSON_Ref));
                }

                if (rule.FORWARD_EXEC_W)
                {
                    addresats.AddRange(Doc.DOC_EXE_List.Select(it => it.PERSON_Ref));
                }
            }

            // Outgoing documents never take addressees from DOC_WHO_List.
            if (Doc.KIND_DOC != KIND_DOC.OUT && rule.FORWARD_WHO_W)
            {
                // With no authors, the rule's fallback user list takes their place, if one is set.
                if (Doc.DOC_WHO_List.Count == 0)
                {
                    if (rule.FORWARD_WHO_EMPTY_W.HasValue)
                    {
                        addresats.AddRange(ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
                            new USER_LISTS_Ref(rule.FORWARD_WHO_EMPTY_W.Value)));
                    }
                }
                else
                {
                    var whoRedir = new List<DEPARTMENT_Ref>();
                    if (rule.FORWARD_WHO_REDIRECTION_W.HasValue)
                    {
                        whoRedir.AddRange(
                            ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
                                new USER_LISTS_Ref(rule.FORWARD_WHO_REDIRECTION_W.Value)));
                    }

                    var whereRedir = new List<DEPARTMENT_Ref>();
                    if (rule.FORWARD_WHERE_REDIRECTION_W.HasValue)
                    {
                        whereRedir.AddRange(
                            ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
                                new USER_LISTS_Ref(rule.FORWARD_WHERE_REDIRECTION_W.Value)));
                    }

                    // A redirection entry matches any author whose DUE begins with that entry's
                    // DUE, so an entry "0.1." matches "0.1.5.". A matched author is replaced by
                    // the whole where-list, which may be empty. An author with no match is added
                    // as is.
                    foreach (var who in Doc.DOC_WHO_List.Select(d => d.PERSON_Ref))
                    {
                        if (whoRedir.Exists(f => who.DUE.StartsWith(f.DUE)))
                        {
                            addresats.AddRange(whereRedir);
                        }
                        else
                        {
                            addresats.Add(who);
                        }
                    }
                }
            }

            // Distinct removes repeats as DEPARTMENT_Ref equality defines them. The FORWARD_List
            // check then skips any DUE that already has a forwarding record.
            foreach (var dep in addresats.Distinct())
            {
                if (!Doc.FORWARD_List.Exists(f => f.DUE_ADRESAT == dep.DUE))
                {
                    Helper.Append_FORWARD(dep);
                }
            }
        }

        /// <summary>
        /// Adds journal entries with record type 1 for addressees gathered from a user list, the
        /// authors and, if enabled, the existing forwarding records.
        /// </summary>
        private void ApplyJournalRule(DOC_DEFAULT_VALUE_Helper rule)
        {
            // The rule applies only when the document and the rule agree on whether SPECIMEN is
            // filled. A document with a specimen and a rule without one returns here with no
            // changes.
            if (string.IsNullOrEmpty(Doc.SPECIMEN) != string.IsNullOrEmpty(rule.SPECIMEN))
            {
                return;
            }

            var addresats = new List<DEPARTMENT_Ref>();

            if (rule.JOURNAL_ISN_LIST_W.HasValue)
            {
                addresats.AddRange(
                    ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
                        new USER_LISTS_Ref(rule.JOURNAL_ISN_LIST_W.Value)));
            }

            if (Doc.KIND_DOC != KIND_DOC.OUT && rule.JOURNAL_FROM_WHO_W)
            {
                if (Doc.DOC_WHO_List.Count == 0)
                {
                    if (rule.JOURNAL_WHO_EMPTY_W.HasValue)
                    {
                        addresats.AddRange(ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
                            new USER_LISTS_Ref(rule.JOURNAL_WHO_EMPTY_W.Value)));
                    }
                }
                else
                {
                    var whoRedir = new List<DEPARTMENT_Ref>();
                    if (rule.JOURNAL_WHO_REDIRECTION_W.HasValue)
                    {
                        whoRedir.AddRange(
                            ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
                                new USER_LISTS_Ref(rule.JOURNAL_WHO_REDIRECTION_W.Value)));
                    }

                    var whereRedir = new List<DEPARTMENT_Ref>();
                    if (rule.JOURNAL_WHERE_REDIRECTION_W.HasValue)
                    {
                        whereRedir.AddRange(
                            ClassifHelper.GetClassifRefsFromUserList<DEPARTMENT_Ref>(
                                new USER_LISTS_Ref(rule.JOURNAL_WHERE_REDIRECTION_W.Value)));
                    }

                    foreach (var who in Doc.DOC_WHO_List.Select(d => d.PERSON_Ref))
                    {
                        if (whoRedir.Exists(f => who.DUE.StartsWith(f.DUE)))
                        {
                            addresats.AddRange(whereRedir);
                        }
                        else
                        {
                            addresats.Add(who);
                        }
                    }
                }
            }

            // This reads the FORWARD_List left by ApplyForwardingRule, so the order in
            // ProcessRegistrationRules matters.
            if (rule.JOURNAL_FROM_FORWARD_W)
            {
                addresats.AddRange(Doc.FORWARD_List.Select(it => it.ADRESAT_Ref));
            }

            // One DuplicateEnumerator is shared by all entries in this call, so each appended
            // entry gets the next copy from the same sequence.
            var duplicator = new DuplicateEnumerator(Helper);
            duplicator.Init((MarkKind)rule.JOURNAL_PARM_W);

            foreach (var dep in addresats)
            {
                // Only records with REC_TYPE below 2 count as duplicates. Nomenclature entries use
                // REC_TYPE 2 and do not block an addressee with the same DUE.
                if (!Doc.JOURNAL_List.Exists(j => j.REC_TYPE < 2 && j.DUE_ADRESAT == dep.DUE))
                {
                    Helper.Append_JOURNAL(1, dep, duplicator);
                }
            }
        }

        /// <summary>
        /// Files the document into the rule's nomenclature entry. It leaves early when the rule has
        /// no entry, when the document has no specimen and the parameter is 0, or when the entry is
        /// closed.
        /// </summary>
        private void ApplyNomenklRule(DOC_DEFAULT_VALUE_Helper rule)
        {
            if (!rule.JOURNAL_ISN_NOMENC_W.HasValue)
            {
                return;
            }

            if (string.IsNullOrEmpty(Doc.SPECIMEN) && rule.JOURNAL_NOMENC_PARM_W == 0)
            {
                return;
            }

            var nom = new NOMENKL_CL_Ref(rule.JOURNAL_ISN_NOMENC_W.Value).Entity;

            if (nom.CLOSED != 0)
            {
                return;
            }

            // A nomenclature already set on the document is kept. The journal entry below is still
            // added for the rule's entry.
            if (!Doc.ISN_NOMENC.HasValue)
            {
                Doc.ISN_NOMENC = nom.ISN_LCLASSIF;
            }

            // Skips the append when a REC_TYPE 2 entry for this nomenclature already exists, so a
            // second run adds nothing.
            if (Doc.JOURNAL_List.Exists(j =>
                    j.REC_TYPE == 2 && j.ISN_NOMENC == nom.ISN_LCLASSIF))
            {
                return;
            }

            var duplicator = new DuplicateEnumerator(Helper);
            duplicator.Init((MarkKind)rule.JOURNAL_NOMENC_PARM_W);

            AppendNomencToJournal(nom.Ref, duplicator);
        }

        /// <summary>
        /// Creates a REC_TYPE 2 journal entry for a nomenclature item, or returns null without
        /// creating anything. An item with E_DOCUMENT equal to 1 always gets an entry. Any other
        /// item, or a null clRef, needs a copy from the duplicator.
        /// </summary>
        private JOURNAL_Entity AppendNomencToJournal(EntityBaseRef clRef, DuplicateEnumerator duplicator)
        {
            var isAer = clRef != null && ((NOMENKL_CL_Ref)clRef).Entity.E_DOCUMENT == 1;

            var dup = duplicator?.GetNext();

            if (dup == null && !isAer)
            {
                return null;
            }

            var jrn = EntityUpdateHelper.AppendChild<JOURNAL_Entity>(Doc);
            // UseTempIsn gives a temporary key, which is later mapped to a real one. Otherwise the
            // key comes directly from SEQ_JOURNAL.
            jrn.ISN_JOURNAL = Helper.UseTempIsn ? Helper.Changes.CreateTempISN() : Helper.Changes.CreateISN("SEQ_JOURNAL");
            jrn.ISN_DOC = Doc.ISN_DOC;
            jrn.KIND_DOC = Doc.KIND_DOC;
            jrn.DUE_CORRESP = Helper.ViewContext.CURRENT_CARD;
            jrn.ISN_CABINET = Helper.ViewContext.CURRENT_CAB;
            jrn.REC_TYPE = 2;

            if (clRef != null)
            {
                var nom = ((NOMENKL_CL_Ref)clRef).Entity;
                jrn.ISN_NOMENC = nom.ISN_LCLASSIF;
                jrn.DUE_ADRESAT = nom.DUE;
                // For NOM_NUMBER "12", YEAR_NUMBER 7 and an empty SECURITY this gives "12 (7) ",
                // with a trailing space. A non-empty SECURITY is appended in parentheses.
                jrn.NOTES = $"{nom.NOM_NUMBER} ({nom.YEAR_NUMBER}) {(!string.IsNullOrEmpty(nom.SECURITY) ? "(" + nom.SECURITY + ")" : "")}";

                if (!isAer && Helper.User.Parms.VOL_FLAG)
                {
                    Helper.SetJournalVolStr(jrn);
                }
            }

            if (!isAer && Helper.User.Parms.VOL_FLAG)
            {
                jrn.STR_DOC = Helper.GetPageCountFromConsists(Doc.CONSISTS);
            }

            // Defaults that both branches below then overwrite.
            jrn.OWNER_FLAG = 0;
            jrn.REESTR_NUM = 0;
            jrn.ORIGINAL_NUM = 0;
            jrn.ORIG_FLAG = 0;

            // This branch never reads dup, which may be null here. It keeps the full current time
            // instead of truncating it to the minute.
            if (isAer)
            {
                jrn.SEND_DATE = DbDateTime.Now;
                jrn.ORIG_FLAG = 4;
                jrn.OWNER_FLAG = 1;
                jrn.ORIGINAL_NUM = 0;
                jrn.COPY_NAME = null;
            }
            else
            {
                jrn.SEND_DATE = DbDateTime.TruncateToMin(DbDateTime.Now);
                jrn.ORIG_FLAG = dup.OrigFlag();

                // An ORIG_FLAG of 3 from the duplicator also sets OWNER_FLAG to 1.
                if (jrn.ORIG_FLAG == 3)
                {
                    jrn.OWNER_FLAG = 1;
                }

                jrn.ORIGINAL_NUM = dup.OriginalNum;
                jrn.COPY_NAME = dup.CopyName;
            }

            return jrn;
        }

        /// <summary>
        /// Order of choice for the registration card: the department of the first forwarding
        /// addressee, if the flag is set and forwards exist. Next comes the current card, if its
        /// flag is set or no ISN is given. Last comes the department with the rule's ISN.
        /// </summary>
        private void ApplyRegCardCabRule(DOC_DEFAULT_VALUE_Helper rule)
        {
            if (rule.ISN_CARD_REG_FORWARD_W && Doc.FORWARD_List.Count > 0)
            {
                Doc.DUE_CARD_REG = Doc.FORWARD_List[0].ADRESAT_Ref.Entity.DEPARTMENT_DUE;
            }
            else if (rule.ISN_CARD_REG_CURR_W || !rule.ISN_CARD_REG_W.HasValue)
            {
                Doc.DUE_CARD_REG = Helper.ViewContext.CURRENT_CARD;
            }
            else
            {
                Doc.DUE_CARD_REG = ClassifHelper.RefByIsn<DEPARTMENT_Ref>(rule.ISN_CARD_REG_W.Value).DUE;
            }

            // The cabinet follows the first forwarding addressee whenever forwards exist, unless
            // the current-cabinet flag is set. If that addressee has no cabinet, 0 is stored.
            if (rule.ISN_CABINET_REG_CURR_W || Doc.FORWARD_List.Count == 0)
            {
                Doc.ISN_CABINET_REG = Helper.ViewContext.CURRENT_CAB;
            }
            else
            {
                Doc.ISN_CABINET_REG = Doc.FORWARD_List[0].ADRESAT_Ref.Entity.ISN_CABINET ?? 0;
            }
        }

        /// <summary>
        /// Entries with an ISN_CONTACT are skipped. For the others, an existing access record for
        /// the person's card is reused, or a new one is appended, and then it is marked HOLD = 1.
        /// </summary>
        private void HoldCardForPerson(DEPARTMENT_Ref dep)
        {
            if (!dep.Entity.ISN_CONTACT.HasValue)
            {
                var card = dep.Entity.CARD_Ref;
                var access = Doc.REF_ACCESS_CARD_List.FirstOrDefault(it => it.DUE == card.DUE) ??
                             Helper.Append_REF_ACCESS_CARD(card);
                access.HOLD = 1;
            }
        }

        /// <summary>
        /// Each enabled source is handled on its own, so a person listed in several sources is
        /// passed to HoldCardForPerson more than once.
        /// </summary>
        private void ApplyCardRule(DOC_DEFAULT_VALUE_Helper rule)
        {
            if (rule.CARD_ISN_W.HasValue)
            {
                HoldCardForPerson(ClassifHelper.RefByIsn<DEPARTMENT_Ref>(rule.CARD_ISN_W.Value));
            }

            if (rule.CARD_WHO_W)
            {
                Doc.DOC_WHO_List.ForEach(w => HoldCardForPerson(w.PERSON_Ref));
            }

            if (rule.CARD_SIGN_W)
            {
                Doc.DOC_SIGN_List.ForEach(w => HoldCardForPerson(w.PERSON_Ref));
            }

            if (rule.CARD_EXEC_W)
            {
                Doc.DOC_EXE_List.ForEach(w => HoldCardForPerson(w.PERSON_Ref));
            }

            if (rule.CARD_VISA_W)
            {
                Doc.REF_VISA_List.ForEach(w => HoldCardForPerson(w.PERSON_Ref));
            }
        }

        private void ApplyControlRule(DOC_DEFAULT_VALUE_Helper rule)
        {
            // Only incoming documents with no PLAN_DATE yet get a computed plan date.
            if (Doc.KIND_DOC == KIND_DOC.INP)
            {
                if (!Doc.PLAN_DATE.HasValue)
                {
                    if (rule.TERM_EXEC_W.HasValue)
                    {
                        // Only the first correspondent of kind 1 is used. The date is taken from
                        // it only when GetDateFromOrganiz returns no date for that organization at
                        // DOC_DATE.
                        var cor = Doc.REF_CORRESP_List.FirstOrDefault(c => c.CORRESP_KIND == 1);
                        if (cor != null && !ClassifHelper.GetDateFromOrganiz(cor.DUE_ORGANIZ, Doc.DOC_DATE).HasValue)
                        {
                            var date = cor.CORRESP_DATE;
                            if (date.HasValue)
                            {
                                // A TERM_EXEC_W of 10 sets PLAN_DATE to ten days after
                                // CORRESP_DATE. With no CORRESP_DATE, nothing is set.
                                Doc.PLAN_DATE = date.Value.AddDays(rule.TERM_EXEC_W.Value);
                            }
                        }
                    }
                }
            }
        }

        private void ProcessRegistrationRules()
        {
            // Control runs first. Forwarding must precede the journal and card/cabinet steps,
            // because both read FORWARD_List.
            var rule = this.DocGroup.DocRules;
            ApplyControlRule(rule);
            ApplyForwardingRule(rule);
            ApplyJournalRule(rule);
            ApplyNomenklRule(rule);
            ApplyRegCardCabRule(rule);
            ApplyCardRule(rule);
        }

        /// <summary>
        /// Replaces ISN_RC in AR_RC_VALUE rows and ISN_REF_RUBRIC in AR_RUBRIC_VALUE rows when the
        /// map marks them as temporary, and then lets the base class fix the remaining keys.
        /// </summary>
        public override void FixPrimaryKey(EntityBase entity, SequenceMap map)
        {
            if (entity is AR_RC_VALUE_Entity && map.IsTemp(entity["ISN_RC"]))
            {
                entity.SetVal("ISN_RC", map.GetFixed(entity["ISN_RC"]));
            }
            if (entity is AR_RUBRIC_VALUE_Entity && map.IsTemp(entity["ISN_REF_RUBRIC"]))
            {
                entity.SetVal("ISN_REF_RUBRIC", map.GetFixed(entity["ISN_REF_RUBRIC"]));
            }

            base.FixPrimaryKey(entity, map);
        }
    }
}
