/*
 * Base for currencies that receive reward amounts; Purchaser creates one of each subclass.
 */
namespace Dordevel.Purchasing
{
	public abstract class Currency
	{
		public abstract void OnAddValue(long value);
	}
}
