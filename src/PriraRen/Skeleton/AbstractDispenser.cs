/*
 * Declares the contract for a purchase dispenser: one call that subscribes, plus handlers for
 * dispensed, completed and aborted purchases.
 */
namespace PriraRen.Skeleton
{
	public abstract class AbstractDispenser
	{
		abstract public void AddPurchaseEventHandlers();
		abstract protected void DispenseProductEventHandler(UnityEngine.Purchasing.Product a_product);
		abstract protected void SuccessfulPurchaseEventHandler(UnityEngine.Purchasing.Product a_product);
		abstract protected void FailedPurchaseEventHandler(UnityEngine.Purchasing.Product a_product);
		
	}
}
