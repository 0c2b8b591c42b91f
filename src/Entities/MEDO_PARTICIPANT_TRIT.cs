/*
 * Handles saves of MEDO participant records tied to organizations. BeforeSave requires the admin
 * right and the OrganizList right. FixPrimaryKey replaces temporary organization keys before the
 * base fix runs. Save checks that among non-deleted organizations no other participant with the
 * same GATE_ID is marked as gate owner, then calls the base save.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    public class MEDO_PARTICIPANT_TRIT : Delo96ApiTRIT
	{
		public MEDO_PARTICIPANT_TRIT(MEDO_PARTICIPANT_Entity entity, MEDO_PARTICIPANT_Entity original)
			: base(entity, original)
		{ }

        public MEDO_PARTICIPANT_Entity Participant
        {
            get { return (MEDO_PARTICIPANT_Entity)Entity; }
        }

        public MEDO_PARTICIPANT_Entity ParticipantOrig
        {
            get { return (MEDO_PARTICIPANT_Entity)Original; }
        }

        public override void BeforeSave()
        {
            base.BeforeSave();

            // Both rights are checked on every save, without consulting Context.VerifyRights.
            if (!ContextUserRights.HasAdmin)
            {
                throw LogicTrace.Err("Нет права \"Системный технолог\".");
            }
            if (!ContextUserRights.HasTechRight(TechRight.OrganizList))
            {
                throw LogicTrace.Err("Нет права редактирования справочника \"Список организаций\".");
            }
        }

        public override void FixPrimaryKey(EntityBase entity, SequenceMap map)
        {
            // Both organization keys may hold temporary values when the organization is created in
            // the same batch. They are replaced with their mapped values before the base key fix
            // runs.
            if (entity is MEDO_PARTICIPANT_Entity)
            {
                if (map.IsTemp(entity["ISN_ORGANIZ"]))
                {
                    entity.SetVal("ISN_ORGANIZ", map.GetFixed(entity["ISN_ORGANIZ"]));
                }

                if (map.IsTemp(entity["ISN_REAL_ORGANIZ"]))
                {
                    entity.SetVal("ISN_REAL_ORGANIZ", map.GetFixed(entity["ISN_REAL_ORGANIZ"]));
                }
            }

            base.FixPrimaryKey(entity, map);
        }

        public override void Save()
        {
            // The check applies only to a gate owner (GATE_OWNER 1) that is new or modified and
            // has a non-empty GATE_ID.
            if (Participant.GATE_OWNER == 1 
                && Entity.IsState(EntityStateEnum.New, EntityStateEnum.Modify) 
                && !String.IsNullOrEmpty(Participant.GATE_ID))
            {
                // Modified records are checked only when GATE_ID or GATE_OWNER changed.
                if (Entity._State == EntityStateEnum.New || IsFieldModified(Entity, "GATE_ID", "GATE_OWNER"))
                {
                    Query<MEDO_PARTICIPANT_Entity> q = new Query<MEDO_PARTICIPANT_Entity>(LoadMode.DelLockWithoutFieldLoad);

                    // An existing participant excludes its own organization key, using the "^"
                    // prefix.
                    if (Participant._State != EntityStateEnum.New)
                    {
                        q.SetCriterion(e => e.ISN_ORGANIZ, "^" + Participant.ISN_ORGANIZ.ToString());
                    }

                    q.SetCriterion(e => e.GATE_OWNER, 1);
                    q.TextCriterion(e => e.GATE_ID, Participant.GATE_ID, true);
                    // Participants of deleted organizations are not counted.
                    q.SA.AppendCriterion("ORGANIZ_CL.DELETED", "0");

                    EntityHelper.Search(q);

                    // For example, saving an owner with GATE_ID "G1" fails if another non-deleted
                    // organization already has an owner with "G1".
                    if (q.SA.TotalRecords > 0)
                    {
                        throw LogicTrace.Err("Флаг \"Владелец шлюза\" может быть взведён лишь у одной организации группы с одинаковым идентификатором шлюза.");
                    }
                }
            }

            // The base save runs only after the ownership check has passed.
            base.Save();
        }
    }
}
