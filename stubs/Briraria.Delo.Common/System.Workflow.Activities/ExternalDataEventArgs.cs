// Stand-in for the workflow engine of the .NET Framework (System.Workflow.*), which does not
// exist on .NET: the data of an event raised to a workflow instance, with no engine behind it.
namespace System.Workflow.Activities
{
    [Serializable]
    public class ExternalDataEventArgs : EventArgs
    {
        public ExternalDataEventArgs(Guid instanceId)
        {
            InstanceId = instanceId;
        }

        /// <summary>The workflow instance the event is meant for.</summary>
        public Guid InstanceId { get; }
    }
}
