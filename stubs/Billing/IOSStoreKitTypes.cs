// Stand-in for the iOS store plug-in's responses, purchase states and results.
public enum InAppPurchaseState
{
    Purchased,
    Restored,
    Deferred,
    Failed
}

public class ISN_Result
{
}

public class IOSStoreKitError
{
    public int code;
    public string description;

    public IOSStoreKitError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }
}

public class IOSStoreKitResponse
{
    public string productIdentifier;
    public InAppPurchaseState state;
    public IOSStoreKitError error;

    public IOSStoreKitResponse(string productIdentifier, InAppPurchaseState state, IOSStoreKitError error)
    {
        this.productIdentifier = productIdentifier;
        this.state = state;
        this.error = error;
    }
}

public class IOSStoreKitVerificationResponse
{
    public string originalJSON;
}
