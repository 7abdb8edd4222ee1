// Stand-in for Unity IAP's receipt validation namespace: the game imports it but validates receipts on its own
// server, so only the receipt type lives here.
namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
	}
}
