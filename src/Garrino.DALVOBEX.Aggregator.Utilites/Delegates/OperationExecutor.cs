/*
 * A function delegate that takes one argument and returns a result.
 */
namespace Garrino.DALVOBEX.Aggregator.Utilites.Delegates
{
	public delegate TResult OperationExecutor<in TArgument, out TResult>(TArgument arg);
}
