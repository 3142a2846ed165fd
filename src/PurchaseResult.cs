/// <summary>
/// The outcomes of a purchase, and the handler that reports one with a description.
/// </summary>
public enum PurchaseResult
{
    Succes = 0,
    Failed,
    Deferred
}

public delegate void OnPurchaseResultHandler(PurchaseResult purchaseResult, string resultDescription);
