// Stand-in for the PlayFab SDK's CloudScript, catalog and receipt models (PlayFab.ClientModels): plain data
// classes with the fields the game reads and sets. Stand-in, not the vendor's code.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
	public class ExecuteCloudScriptRequest : PlayFabRequestCommon
	{
		public string FunctionName;
		public object FunctionParameter;
		public bool? GeneratePlayStreamEvent;
	}

	public class ScriptExecutionError
	{
		public string Error;
		public string Message;
	}

	public class ExecuteCloudScriptResult : PlayFabResultCommon
	{
		public string FunctionName;
		public object FunctionResult;
		/// <summary>Null when the script ran without error.</summary>
		public ScriptExecutionError Error;
	}

	public class CatalogItemBundleInfo
	{
		public Dictionary<string, uint> BundledVirtualCurrencies;
	}

	public class CatalogItemConsumableInfo
	{
		public uint? UsageCount;
	}

	public class CatalogItem
	{
		public string ItemId;
		public CatalogItemBundleInfo Bundle;
		public CatalogItemConsumableInfo Consumable;
	}

	public class GetCatalogItemsRequest : PlayFabRequestCommon
	{
		/// <summary>Accepted; the title has one catalogue.</summary>
		public string CatalogVersion;
	}

	public class GetCatalogItemsResult : PlayFabResultCommon
	{
		public List<CatalogItem> Catalog;
	}

	public class ValidateGooglePlayPurchaseRequest : PlayFabRequestCommon
	{
		public string CurrencyCode;
		public uint? PurchasePrice;
		/// <summary>The purchase data Google Play signed: a JSON object with orderId and productId.</summary>
		public string ReceiptJson;
		public string Signature;
	}

	public class ValidateGooglePlayPurchaseResult : PlayFabResultCommon
	{
	}
}
