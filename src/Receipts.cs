/*
 * Plain serializable data shapes for receipt-validation results, holding no logic. There is a
 * server reply wrapper for each of Android and iOS, and each carries a message, a response flag, a
 * response code and the platform receipt. A UnityReceipt holds store name, transaction id and
 * payload.
 */
using UnityEngine;

[System.Serializable]
public class AndroidServerReciept
{
    public string message;
    public AndroidReceipt receipt;
    
    /// <summary>
    /// validates or not
    /// </summary>
    public bool response;
    public int responseCode;
}

[System.Serializable]
public class AndroidReceipt
{
    public string packageName;
    public string productId;
    public int purchaseTime;
    public int purchaseState;
    public string purchaseToken;

    public int status;
    public string service;
}

[System.Serializable]
public class IOSServerReciept
{
    public string message;
    public IosReceipt receipt;
    public bool response;
    public int responseCode;
}

[System.Serializable]
public class IosReceipt
{
    public string receipt_type;
    public int adam_id ;
    public int app_item_id ;
    public string bundle_id;
    public string application_version;
    public int download_id ;
    public int version_external_identifier ;
    public string receipt_creation_date;
    public string receipt_creation_date_ms;
    public string receipt_creation_date_pst;
    public string request_date;
    public string request_date_ms ;
    public string request_date_pst; 
    public string original_purchase_date ;

    public string original_purchase_date_ms ;
    public string original_purchase_date_pst ;
    public string original_application_version ;

    /// <summary>
    /// iOS receipts nest an array of purchase entries, each with its own product and transaction
    /// ids.
    /// </summary>
    public InApp[] in_app ;

}


[System.Serializable]
public class InApp
{
    /// <summary>
    /// All InApp values, including quantity and millisecond timestamps, are strings, so numeric use
    /// needs parsing first.
    /// </summary>
    public string quantity;
    public string product_id;
    public string transaction_id;
    public string original_transaction_id;
    public string purchase_date;
    public string purchase_date_ms;
    public string purchase_date_pst;
    public string original_purchase_date;
    public string original_purchase_date_ms;
    public string original_purchase_date_pst;
    public string is_trial_period;


}

[System.Serializable]
public class UnityReceipt
{
    public string Store;
    public string TransactionID;
    /// <summary>
    /// Payload holds the store-specific receipt as a string.
    /// </summary>
    public string Payload;

}
