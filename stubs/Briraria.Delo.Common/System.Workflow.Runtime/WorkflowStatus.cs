// Stand-in for the workflow engine of the .NET Framework (System.Workflow.*), which does not
// exist on .NET: the types the code names, with no engine behind them.
namespace System.Workflow.Runtime
{
    public enum WorkflowStatus
    {
        Running = 0,
        Completed = 1,
        Suspended = 2,
        Terminated = 3,
        Created = 4,
    }
}
