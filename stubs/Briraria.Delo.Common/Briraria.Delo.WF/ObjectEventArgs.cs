// Replacement for the framework library Briraria.Delo.WF (not served by any registry): the data
// of an event of a database object that a subscription hands to a workflow instance. The
// workflow engine itself is a stand-in (System.Workflow.*).
using System;
using System.Workflow.Activities;

namespace Briraria.Delo.WF
{
    [Serializable]
    public class ObjectEventArgs : ExternalDataEventArgs
    {
        /// <param name="instanceId">Идентификатор рабочего процесса</param>
        /// <param name="subscriptionId">Идентификатор подписки</param>
        public ObjectEventArgs(Guid instanceId, string subscriptionId)
            : base(instanceId)
        {
            SubscriptionId = subscriptionId;
        }

        /// <summary>Идентификатор подписки</summary>
        public string SubscriptionId { get; }
    }
}
