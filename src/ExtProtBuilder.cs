/*
 * Builds the registration-log (protocol) entries for changed entities. Each entity's runtime type
 * is looked up in a static table that gives a numeric object kind. The batch AddProtInfo walks the
 * proposed changes and calls the single-entity AddProtInfo. That call fills an ExtProtInfo with
 * IDs and text descriptions and adds it to the buffer. For document cards, resolutions and
 * projects it also walks their attached files, signatures, links and replies. The private Desc and
 * ParentDesc helpers are passed as delegates to the buffer's Describe and ParentDescribe to
 * produce the human-readable text.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Briraria.Delo.Abstractions.ExtProt;
using Briraria.Delo.Common;
using Briraria.Delo.ExtProt;
using Briraria.Delo96.Api.Entities;



namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Построитель событий регистрации
    /// </summary>
    internal class ExtProtBuilder : ExtProtInfoBuilder
    {
        #region Постоянные и статические члены

        /// <summary>
        /// Таблица типов объектов, которым не делается запись
        /// </summary>
        private static Dictionary<Type, int> NoRenderProt = new()
        {
            { typeof(PRJ_VISA_SIGN_Entity), 595 },
            { typeof(REF_FILE_Entity), 128 },
            { typeof(REF_LINK_Entity), 128 },
            { typeof(REF_FILE_EDS_Entity), 583 },
        };

        /// <summary>
        /// Таблица типов объектов, которым делается запись
        /// </summary>
        private static Dictionary<Type, int> Kinds = new()
        {
            { typeof(DOC_RC_Entity), 1 },
            { typeof(PRJ_RC_Entity), 7 },
            { typeof(PRJ_VISA_SIGN_Entity), 595 },
            { typeof(RESOLUTION_Entity), 114 },
            { typeof(REPLY_Entity), 117 },
            { typeof(REF_FILE_Entity), 128 },
            { typeof(REF_LINK_Entity), 128 },
            { typeof(REF_FILE_EDS_Entity), 583 },
            { typeof(BUF_MESSAGE_Entity), 702 },
            { typeof(BUF_FOLDER_Entity), 704 },
            { typeof(USER_CL_Entity), 125 },
            { typeof(DEPARTMENT_Entity), 104 },
            { typeof(CITIZEN_Entity), 109 },
            { typeof(ORGANIZ_CL_Entity), 106 },
            { typeof(ADDR_CATEGORY_CL_Entity), 349 },
            { typeof(ADDRESS_VID_CL_Entity), 796 },
            { typeof(CALENDAR_CL_Entity), 643 },
            { typeof(CITSTATUS_CL_Entity), 487 },
            { typeof(DELIVERY_CL_Entity), 112 },
            { typeof(DOCGROUP_CL_Entity), 105 },
            { typeof(DOCVID_CL_Entity), 774 },
            { typeof(EDS_CATEGORY_CL_Entity), 722 },
            { typeof(FILE_CATEGORY_CL_Entity), 786 },
            { typeof(FILE_TYPE_CL_Entity), 763 },
            { typeof(FORMAT_CL_Entity), 668 },
            { typeof(LINK_CL_Entity), 123 },
            { typeof(MEDO_NODE_CL_Entity), 799 },
            { typeof(NOMENKL_CL_Entity), 119 },
            { typeof(ORG_TYPE_CL_Entity), 486 },
            { typeof(PRJ_STAGE_CL_Entity), 797 },
            { typeof(REESTRTYPE_CL_Entity), 124 },
            { typeof(REGION_CL_Entity), 333 },
            { typeof(RESOLUTION_CATEGORY_CL_Entity), 616 },
            { typeof(RESPRJ_PRIORITY_CL_Entity), 710 },
            { typeof(RESPRJ_STATUS_CL_Entity), 711 },
            { typeof(RUBRIC_CL_Entity), 107 },
            { typeof(SECURITY_CL_Entity), 111 },
            { typeof(SIGN_KIND_CL_Entity), 622 },
            { typeof(STATUS_EXEC_CL_Entity), 623 },
            { typeof(STATUS_REPLY_CL_Entity), 624 },
            { typeof(VISA_TYPE_CL_Entity), 598 },
        };

        /// <summary>
        /// Получить вид объекта регистрации
        /// </summary>
        /// <param name="et">Тип сущности</param>
        /// <returns>Требуемый вид объекта</returns>
        private int? ObjectKind(Type et)
        {
            // The lookup uses the exact runtime type, so a subclass of a listed entity type is not
            // found and yields null, the same as an unlisted type.
            int kind;
            if (Kinds.TryGetValue(et, out kind))
                return kind;
            return null;
        }

        /// <summary>
        /// Описание предка резолюции: РКПД или проекта
        /// </summary>
        /// <param name="res"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private static string ParentDesc(RESOLUTION_Entity res, ExtProtBuffer buffer)
        {
            // A resolution's parent is the document card reached through DOC_Ref. The card is
            // formatted with the DOC_RC_Entity overload of Desc, handed to ParentDescribe as a
            // delegate.
            var rk = GetHead<DOC_RC_Entity>(buffer?.Changes, res.DOC_Ref);

            return buffer.ParentDescribe(rk, Desc);
        }

        /// <summary>
        /// Describes a reply's parents as two levels: its resolution and, through that resolution's
        /// DOC_Ref, the document card, joined as "resolution на РК card".
        /// </summary>
        private static string ParentDesc(REPLY_Entity rep, ExtProtBuffer buffer)
        {
            var resOwn = GetHead<RESOLUTION_Entity>(buffer.Changes, rep.RESOLUTION_Ref);
            var rcOwn = GetHead<DOC_RC_Entity>(buffer.Changes, resOwn.DOC_Ref);

            return $"{buffer.Describe(resOwn, Desc)} на РК {buffer.Describe(rcOwn, Desc)}";
        }

        /// <summary>
        /// Имена предков файла
        /// </summary>
        /// <param name="owners"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private static string ParentsDesc(EntityBase[] owners, ExtProtBuffer buffer)
        {
            // Each owner is described with the Desc overload for its concrete type and the results
            // are joined with "/", so the order Owners yields becomes the path order. A type not
            // handled here contributes an empty segment rather than being dropped.
            return String.Join("/", owners.Select(
                o =>
                {
                    if (o is DOC_RC_Entity rcOwnDoc)
                    {
                        return buffer.Describe(rcOwnDoc, Desc);
                    }
                    if (o is PRJ_RC_Entity rcOwnPrj)
                    {
                        return buffer.Describe(rcOwnPrj, Desc);
                    }
                    if (o is RESOLUTION_Entity resOwn)
                    {
                        return buffer.Describe(resOwn, Desc);
                    }
                    if (o is REPLY_Entity repOwn)
                    {
                        return buffer.Describe(repOwn, Desc);
                    }
                    if (o is REF_FILE_Entity rfOwn)
                    {
                        return buffer.Describe(rfOwn, Desc);
                    }
                    return "";
                }));
        }

        /// <summary>
        /// Yields the chain of entities a file belongs to, outermost first. The chain is empty when
        /// the normalised kind matches none of the branches and includeSelf is false.
        /// </summary>
        private static IEnumerable<EntityBase> Owners(REF_FILE_Entity file, ExtProtBuffer buffer, bool includeSelf = false)
        {
            // KIND_DOC values below 4 are all treated as INP. For example, a file whose KIND_DOC
            // casts to 2 takes the DOC_Ref branch.
            int kind = (int)file.KIND_DOC < 4 ? (int)KIND_DOC.INP : (int)file.KIND_DOC;
            if (kind == (int)KIND_DOC.INP)
            {
                yield return GetHead<DOC_RC_Entity>(buffer.Changes, file.DOC_Ref);
            }
            else if (kind == (int)KIND_DOC.PRJ)
            {
                yield return GetHead<PRJ_RC_Entity>(buffer.Changes, file.PRJ_Ref);
            }
            else if (kind == (int)KIND_DOC.RES || kind == 114)
            {
                // For a resolution file the document card is yielded before the resolution, so a
                // joined description reads document/resolution. AddProtInfo relies on this order
                // when it inspects the last owner.
                var resOwn = GetHead<RESOLUTION_Entity>(buffer.Changes, file.RESOLUTION_Ref);
                yield return GetHead<DOC_RC_Entity>(buffer.Changes, resOwn.DOC_Ref);
                yield return resOwn;
                // CATEGORY is read as the ISN of a reply. It counts only when it parses as a long
                // and matches a reply in the resolution's REPLY_List. Otherwise the chain ends at
                // the resolution.
                if (file.CATEGORY != null && Int64.TryParse(file.CATEGORY, out long isnRep))
                {
                    var repOwn = resOwn.REPLY_List.FirstOrDefault(vs => vs.ISN_REPLY == isnRep);
                    if (repOwn != null)
                    {
                        yield return repOwn;
                    }
                }
            }

            // Signature entries pass includeSelf so the file itself appears as the last path
            // segment under its owners.
            if (includeSelf)
            {
                yield return file;
            }
        }

        private static string Desc(DOC_RC_Entity rc, ExtProtBuffer buffer)
        {
            // Falls back to the raw DUE_DOCGROUP code when the document group reference or its
            // entity is not loaded.
            string group = rc.DOCGROUP_Ref?.Entity?.CLASSIF_NAME ?? rc.DUE_DOCGROUP;
            // Produces the FREE_NUM, then "от", the date as dd.MM.yyyy, then the group name; for
            // example FREE_NUM 15 gives "15 от <date> <group>".
            return $"{rc.FREE_NUM} от {rc.DOC_DATE:dd.MM.yyyy} {group}";
        }

        private static string Desc(PRJ_RC_Entity rc, ExtProtBuffer buffer)
        {
            string group = rc.DOCGROUP_Ref?.Entity?.CLASSIF_NAME ?? rc.DUE_DOCGROUP;
            // Same layout as the document card, with the project date and "вер." plus the version
            // number inserted before the group.
            return $"{rc.FREE_NUM} от {rc.PRJ_DATE:dd.MM.yyyy} вер.{rc.PRJ_VERSION} {group}";
        }

        private static string Desc(RESOLUTION_Entity res, ExtProtBuffer buffer)
        {
            // A resolution with an item number is described only as "пункт N". For example,
            // ITEM_NUMBER "3" gives "пункт 3". Only without a number does it fall back to date and
            // author.
            if (!String.IsNullOrEmpty(res.ITEM_NUMBER))
            {
                return $"пункт {res.ITEM_NUMBER}";
            }
            // Uses the author's classifier name when it is loaded, otherwise the raw DUE code.
            string name = res.AUTHOR_Ref?.Entity?.CLASSIF_NAME ?? res.DUE;
            return $"{res.RESOLUTION_DATE:dd.MM.yyyy} {name}";
        }

        private static string Desc(REPLY_Entity rep, ExtProtBuffer buffer)
        {
            // Uses the executor's classifier name when the PERSON reference is loaded, otherwise
            // the raw DUE code.
            string due = rep.PERSON_Ref?.Entity?.CLASSIF_NAME ?? rep.DUE;
            return $"отчёт об исполнении поручения {due}";
        }

        private static string Desc(REF_FILE_Entity file, ExtProtBuffer buffer)
        {
            return file.DESCRIPTION;
        }

        #endregion

        #region ExtProtInfoBuilder

        /// <summary>
        /// See <see cref="ExtProtInfoBuilder.NeedProtRender(EntityBase)"/> implementation
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public override bool? NeedProtRender(EntityBase entity)
        {
            // Returns three states. False means the type is in NoRenderProt, which wins even
            // though those types are also in Kinds. True means any other type in Kinds. Null means
            // an unlisted type.
            Type et = entity.GetType();
            if (NoRenderProt.ContainsKey(et))
            {
                return false;
            }
            var kind = ObjectKind(et);
            if (kind != null)
            {
                return true;
            }
            return null;
        }

        public override ExtProtInfo? AddProtInfo(ExtProtBuffer buffer, EntityBase entity, ExtProtOperation oper)
        {
            ExtProtInfo? info = null;
            // Unlisted types return null before the switch. A listed type that matches no case
            // below also ends with info null and adds nothing.
            var obj_kind = ObjectKind(entity.GetType());
            if (obj_kind == null)
            {
                return null;
            }

            switch (entity)
            {
                // This case comes before the ClassifEntity case, so it takes precedence for a user
                // entity that would also match that type.
                case USER_CL_Entity user:
                    info = new ExtProtInfo(obj_kind.Value, FixIsn(user.ISN_LCLASSIF, buffer), null, null);
                    info.objDesc = user.SURNAME_PATRON;
                    string userMod = String.Empty;
                    // The status suffix is computed only for proposed changes that have an
                    // original version to compare against.
                    if (buffer.Changes != null && user._State == EntityStateEnum.Proposed)
                    {
                        var orig = buffer.Changes.Original<USER_CL_Entity>(user.Ref);
                        if (orig != null)
                        {
                            // A blank CLASSIF_NAME is checked first and wins over the DELETED
                            // flag. For example, DELETED going from 0 to 1 with a non-blank name
                            // gives " (блокирован)", while a blank name gives " (удалён)" whatever
                            // DELETED holds.
                            if (String.IsNullOrWhiteSpace(user.CLASSIF_NAME))
                            {
                                userMod = " (удалён)";
                            }
                            else if (user.DELETED == 1 && orig.DELETED == 0)
                            {
                                userMod = " (блокирован)";
                            }
                            else if (user.DELETED == 0 && orig.DELETED == 1)
                            {
                                userMod = " (разблокирован)";
                            }
                        }
                    }
                    // A null ORACLE_ID becomes an empty login rather than the text of null.
                    info.operDesc = $"Пользователь {user.SURNAME_PATRON}, логин {user.ORACLE_ID ?? String.Empty}{userMod}";
                    break;
                // Generic classifiers get only their kind and ISN; no object or operation
                // description is set.
                case ClassifEntity cls:
                    info = new ExtProtInfo(obj_kind.Value, FixIsn(cls.ISN_LCLASSIF, buffer), null, null);
                    break;
                case DOC_RC_Entity rc:
                    // The kind is written as 1 directly, the same value the Kinds table holds for
                    // DOC_RC_Entity; the project case likewise uses 7.
                    info = new ExtProtInfo(1, FixIsn(rc.ISN_DOC, buffer), null, null);
                    info.objDesc = buffer.Describe(rc, Desc);
                    break;
                case PRJ_RC_Entity prj:
                    info = new ExtProtInfo(7, FixIsn(prj.ISN_PRJ, buffer), null, null);
                    info.objDesc = buffer.Describe(prj, Desc);
                    break;
                case RESOLUTION_Entity res:
                    // Pairs the resolution's kind and ISN with kind 1 and the ISN from
                    // ISN_REF_DOC, tying the entry to its document card.
                    info = new ExtProtInfo(
                        114, 
                        FixIsn(res.ISN_RESOLUTION, buffer), 
                        1, 
                        FixIsn(res.ISN_REF_DOC, buffer),
                        null);
                    info.objDesc = buffer.Describe(res, Desc);
                    // Unlike the reply case, this calls the resolution's ParentDesc directly
                    // instead of passing it to buffer.ParentDescribe.
                    info.parentObjDesc = ParentDesc(res, buffer);
                    break;
                case REPLY_Entity rep:
                    // Links the reply to its resolution through kind 114 and the resolution's ISN;
                    // the parent text is built by passing the reply overload of ParentDesc to
                    // ParentDescribe.
                    info = new ExtProtInfo(
                        117,
                        FixIsn(rep.ISN_REPLY, buffer),
                        114,
                        FixIsn(rep.ISN_RESOLUTION, buffer),
                        null);
                    info.objDesc = buffer.Describe(rep, Desc);
                    info.parentObjDesc = buffer.ParentDescribe(rep, ParentDesc);
                    break;
                case REF_FILE_Entity file:
                    // No entry is produced for a file whose owner chain is empty.
                    var owners = Owners(file, buffer).ToArray();
                    if (owners.Length > 0)
                    {
                        // When the last owner is a reply, the owner kind is 117. Otherwise it is
                        // the file's KIND_DOC, with values below 4 folded to 1. For example,
                        // KIND_DOC 3 with no reply owner gives owner kind 1.
                        int ownerKind = owners.Last().GetType() == typeof(REPLY_Entity) ?
                                117 :
                                (int)file.KIND_DOC;
                        if (ownerKind < 4) ownerKind = 1;
                        info = new ExtProtInfo(
                            128,
                            FixIsn(file.ISN_REF_FILE, buffer),
                            ownerKind,
                            FixIsn(file.ISN_REF_DOC, buffer),
                            null);
                        info.objDesc = file.DESCRIPTION;
                        info.parentObjDesc = ParentsDesc(owners, buffer);
                    }
                    break;
                case REF_FILE_EDS_Entity eds:
                    info = new ExtProtInfo(
                        obj_kind.Value,
                        FixIsn(eds.ISN_REF_FILE_EDS, buffer),
                        128,
                        FixIsn(eds.ISN_REF_FILE, buffer),
                        null);
                    info.objDesc = "электронная подпись";
                    // The owning file is resolved from the signature's REF_FILE_Ref. Its owners
                    // plus the file itself form the parent path.
                    REF_FILE_Entity fileOwn = GetChild<REF_FILE_Entity>(buffer.Changes, eds.REF_FILE_Ref, false);
                    if (fileOwn != null)
                    {
                        var owners1 = Owners(fileOwn, buffer, includeSelf: true).ToArray();
                        if (owners1.Length > 0)
                        {
                            info.parentObjDesc = ParentsDesc(owners1, buffer);
                        }
                    }
                    // If no owning file or owner chain produced a parent description, the
                    // signature gets the fixed "Технологическая ЭП" text instead.
                    if (info.parentObjDesc == null)
                    {
                        info.parentObjDesc = "Технологическая ЭП";
                    }
                    break;
            }

            // The operation is stamped and the entry is added to the buffer only when one of the
            // cases built it. The same object is returned so callers can inspect it.
            if (info != null)
            {
                info.Oper = oper;
                buffer.Add(info);
            }

            return info;
        }

        public override void AddProtInfo(ExtProtBuffer buffer)
        {
            // Without a change set there is nothing to scan, so nothing is added.
            if (buffer.Changes == null)
                return;

            foreach (EntityBase entity in buffer.Changes.Proposed)
            {
                var kind = ObjectKind(entity.GetType());
                // Entities with no mapped kind are skipped entirely, including the child walks
                // below.
                if (kind == null) continue;

                var oper = ExtProtBuffer.Oper(entity);
                this.AddProtInfo(buffer, entity, oper);

                if (entity is DOC_RC_Entity doc)
                {
                    AppendFromRefFiles(doc.REF_FILE_List, buffer);
                    // Only links that are not in the Original state and have a linked-document
                    // kind set are recorded. The linked project or document gets a GrantAccess
                    // entry, not the card's own operation.
                    foreach (var link in doc.REF_LINK_List.Where(r => r._State != EntityStateEnum.Original && r.KIND_LINKED_DOC != null))
                    {
                        if (link.KIND_LINKED_DOC == KIND_DOC.PRJ)
                        {
                            AddProtInfo(buffer, link.LINKED_PRJ_Ref.Entity, ExtProtOperation.GrantAccess);
                        }
                        else
                        {
                            AddProtInfo(buffer, link.LINKED_DOC_Ref.Entity, ExtProtOperation.GrantAccess);
                        }
                    }
                }
                else if (entity is RESOLUTION_Entity res)
                {
                    // Changed replies are recorded with the resolution's operation, not one
                    // derived from each reply.
                    foreach (var rep in res.REPLY_List.Where(r => r._State != EntityStateEnum.Original))
                    {
                        this.AddProtInfo(buffer, rep, oper);
                    }
                    AppendFromRefFiles(res.REF_FILE_List, buffer);
                }
                else if (entity is PRJ_RC_Entity prj)
                {
                    AppendFromRefFiles(prj.REF_FILE_List, buffer);
                }
            }
        }

        /// <summary>
        /// Records every changed file in the list with its own operation, then every changed
        /// signature of each file.
        /// </summary>
        private void AppendFromRefFiles(List<REF_FILE_Entity> lst, ExtProtBuffer buffer)
        {
            foreach (REF_FILE_Entity file in lst)
            {
                // The file's signatures are walked even when the file itself is unchanged, so a
                // new signature on an existing file is still recorded.
                if (file._State != EntityStateEnum.Original)
                {
                    this.AddProtInfo(buffer, file, ExtProtBuffer.Oper(file));
                }
                foreach (REF_FILE_EDS_Entity eds in file.REF_FILE_EDS_List.Where(e => e._State != EntityStateEnum.Original))
                {
                    this.AddProtInfo(buffer, eds, ExtProtBuffer.Oper(eds));
                }
            }
        }

        #endregion // ExtProtInfoBuilder Members
    }
}
