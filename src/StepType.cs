/// <summary>
/// Four kinds of step, numbered 0 to 3 in declared order.
/// </summary>
public enum StepType
{
	Smuggling,
	Searching,
	Following,
	Robbing
}
