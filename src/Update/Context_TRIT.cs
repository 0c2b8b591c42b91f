/*
 * Hands the saved context entity to the shared save context instead of writing it anywhere.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Update
{
    public class Context_Ref : EntityBaseRef
    {
    }

    public class Context_TRIT : EntityTRIT
    {
        public Context_TRIT(Context_Entity entity, Context_Entity original)
            : base(entity, original)
        {
        }

        public override string OrderKey
        {
            get { return "a"; }
        }

        public override void BeforeSave()
        {
            // Later steps read the parameters from this DOC_RCSaveContext, which is why Save does
            // nothing.
            WorkContext.Current.Get<DOC_RCSaveContext>().Params = (Context_Entity) Entity;
        }

        public override void Save()
        {
        }
    }
}
