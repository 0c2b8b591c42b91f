/*
 * Handles saves of per-user object templates. When the context verifies rights, BeforeSave allows
 * a user to save only their own templates, and it forbids changing the owner of an existing one.
 * Save turns a zero REF_ISN_OBJ_TEMPLATE on a new template into null before the base save.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	internal class OBJ_TEMPLATE_TRIT : Delo96ApiTRIT
	{
        public OBJ_TEMPLATE_TRIT(OBJ_TEMPLATE_Entity entity, OBJ_TEMPLATE_Entity original)
			: base(entity, original)
		{ }


        private OBJ_TEMPLATE_Entity Templ
        {
            get { return (OBJ_TEMPLATE_Entity)Entity; }
        }


        private OBJ_TEMPLATE_Entity TemplOrig
        {
            get { return (OBJ_TEMPLATE_Entity)Original; }
        }


        public override void BeforeSave()
        {
            if (Context.VerifyRights)
            {
                // The current user's key must equal the template's ISN_USER.
                if (Context.User().ISN_LCLASSIF != Templ.ISN_USER)
                {
                    throw LogicTrace.Err("Нет прав на изменение шаблонов другого пользователя.");
                }
            }

            // A new template has no original, so the owner comparison applies only to existing
            // ones.
            if (TemplOrig != null)
            {
                if (TemplOrig.ISN_USER != Templ.ISN_USER)
                {
                    throw AppTrace.Err("Изменять значение поля \"Код пользователя\" нельзя.");
                }
            }
        }

        public override void Save()
        {
            OBJ_TEMPLATE_Entity e = (OBJ_TEMPLATE_Entity)this.Entity;

            if (e.IsState(EntityStateEnum.New))
            {
                // Zero is stored as null, meaning no referenced template.
                if (e.REF_ISN_OBJ_TEMPLATE == 0)
                {
                    Entity.SetVal("REF_ISN_OBJ_TEMPLATE", null);
                }
            }
            
            base.Save();
        }
	}
}
