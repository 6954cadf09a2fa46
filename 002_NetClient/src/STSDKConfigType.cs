/// <summary>
/// Command numbers of the platform SDK's config messages used for payments: the first field of
/// a getSDKConfig / getSDKConfigInfo message, before ";_;_;".
/// </summary>
public enum STSDKConfigType
{
    /// <summary>
    /// Ask the store for the price text of a product.
    /// </summary>
    PAYMENT_INFO = 19,
    /// <summary>
    /// Hand the product keys to the store.
    /// </summary>
    SET_PAYMENT_INFO = 20,
}
