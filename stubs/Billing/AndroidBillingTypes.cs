// Stand-in for the Android billing plug-in's result and product/purchase records.
using Newtonsoft.Json;

public class BillingResult
{
    private int responseCode;
    private string responseMessage;
    private GooglePurchaseTemplate purchaseRecord;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
    {
        responseCode = response;
        responseMessage = message;
        purchaseRecord = purchase;
    }

    public bool isSuccess
    {
        get { return responseCode == 0; }
    }

    public int response
    {
        get { return responseCode; }
    }

    public string message
    {
        get { return responseMessage; }
    }

    public GooglePurchaseTemplate purchase
    {
        get { return purchaseRecord; }
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string originalJson;

    public GooglePurchaseTemplate(string sku, string state)
    {
        SKU = sku;
        // Here purchaseState is a word such as "purchased". Google Play's purchase JSON holds a
        // number there, plus token and order fields.
        originalJson = JsonConvert.SerializeObject(new { productId = sku, purchaseState = state });
    }
}

public class GoogleProductTemplate
{
    public string title;
    public string originalJson;

    public GoogleProductTemplate(string title, string originalJson)
    {
        this.title = title;
        this.originalJson = originalJson;
    }
}
