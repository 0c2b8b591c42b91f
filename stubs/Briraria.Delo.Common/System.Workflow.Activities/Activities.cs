// Stand-in for the workflow engine of the .NET Framework (System.Workflow.*), which does not
// exist on .NET: the base classes of workflows that the code names, with no engine behind them.
namespace System.Workflow.Activities
{
    /// <summary>The base of a workflow whose steps run in sequence.</summary>
    public class SequentialWorkflowActivity
    {
    }

    /// <summary>The base of a workflow that moves between states.</summary>
    public class StateMachineWorkflowActivity
    {
    }
}
