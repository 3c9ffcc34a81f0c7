/*
 * Response shapes for reads from the server. Each response pairs a Success flag with a list of
 * company-scoped records, or with a count. The Serializer in JsonAuth.cs turns JSON into these
 * with Newtonsoft's default settings. Under those settings, a missing field keeps its default
 * value: false, 0, null, or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace JsonDataClass
{
    /// <summary>
    /// The only response that carries a single number instead of a list.
    /// </summary>
    public class JsonItemCountResponse
    {
        public bool Success { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// The name travels as ItemModel here. The local ItemModel row stores it in ItemModelName and
    /// adds an Id and a LastUpdate.
    /// </summary>
    public class JsonItemModel
    {
        public int CompanyId { get; set; }
        public string ItemModel { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string Note { get; set; }
    }

    /// <summary>
    /// ItemModels stays null when the JSON omits it, so check for null before iterating, even when
    /// Success is true.
    /// </summary>
    public class JsonItemModelResponse
    {
        public bool Success { get; set; }
        public List<JsonItemModel> ItemModels { get; set; }
    }

    /// <summary>
    /// The name travels as ItemType here. The local ItemType row stores it in ItemTypeName.
    /// </summary>
    public class JsonItemType
    {
        public int CompanyId { get; set; }
        public string ItemType { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string Note { get; set; }
    }

    public class JsonItemTypeResponse
    {
        public bool Success { get; set; }
        public List<JsonItemType> ItemTypes { get; set; }
    }

    /// <summary>
    /// Has the same fields as the local ItemLocation row, except that ItemLocation adds its own
    /// SQLite Id.
    /// </summary>
    public class JsonItemLocation
    {
        public int CompanyId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Fax1 { get; set; }
        public string Fax2 { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Locations is null if it is absent from the JSON.
    /// </summary>
    public class JsonItemLocationResponse
    {
        public bool Success { get; set; }
        public List<JsonItemLocation> Locations { get; set; }
    }

    /// <summary>
    /// One quantity per pair of item code and location code.
    /// </summary>
    public class JsonItemLocationQty
    {
        public int CompanyId { get; set; }
        public string ItemCode { get; set; }
        public string LocationCode { get; set; }
        /// <summary>
        /// A decimal, so JSON numbers such as 12.5 keep their exact decimal value.
        /// </summary>
        public decimal Qty { get; set; }
    }

    /// <summary>
    /// The list is named Locations, like the one in JsonItemLocationResponse, but it holds quantity
    /// records, not locations.
    /// </summary>
    public class JsonItemLocationQtyResponse
    {
        public bool Success { get; set; }
        public List<JsonItemLocationQty> Locations { get; set; }
    }

    /// <summary>
    /// The name travels as StockGroup here. StockGroupAccess queries the local StockGroup rows by
    /// StockGroupName.
    /// </summary>
    public class JsonStockGroup
    {
        public int CompanyId { get; set; }
        public string StockGroup { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// The list of JsonStockGroup records is named ItemGroups.
    /// </summary>
    public class JsonStockGroupResponse
    {
        public bool Success { get; set; }
        public List<JsonStockGroup> ItemGroups { get; set; }
    }

    /// <summary>
    /// Each record ties one barcode to an ItemCode and a UOM, for a given company.
    /// </summary>
    public class JsonItemBarcode
    {
        public int CompanyId { get; set; }
        public string Barcode { get; set; }
        public string ItemCode { get; set; }
        public string UOM { get; set; }
    }

    /// <summary>
    /// Barcodes is null if it is absent from the JSON.
    /// </summary>
    public class JsonItemBarcodeResponse
    {
        public bool Success { get; set; }
        public List<JsonItemBarcode> Barcodes { get; set; }
    }

    /// <summary>
    /// The widest response record. Every field maps by name from the JSON, and absent fields keep
    /// their defaults.
    /// </summary>
    public class JsonItem
    {
        public int CompanyId { get; set; }
        public string ItemCode { get; set; }
        /// <summary>
        /// A long, unlike the int ids elsewhere in these shapes.
        /// </summary>
        public long DocKey { get; set; }
        public string Description { get; set; }
        public string Desc2 { get; set; }
        public string FurtherDescription { get; set; }
        public string ItemGroup { get; set; }
        public string ItemType { get; set; }
        public string ItemBrand { get; set; }
        public string ItemModel { get; set; }
        public decimal AssemblyCost { get; set; }
        public string LeadTime { get; set; }
        public int LeadTimeDay { get; set; }
        public bool StockControl { get; set; }
        public bool HasSerialNo { get; set; }
        public bool HasBatchNo { get; set; }
        public bool HasPromoter { get; set; }
        public decimal DutyRate { get; set; }
        public string Taxtype { get; set; }
        public string PurchaseTaxType { get; set; }
        public string Note { get; set; }
        public string ImageFileName { get; set; }
        public string ImageBinStr { get; set; }
        public int CostingMethod { get; set; }
        public string BaseUOM { get; set; }
        public string SalesUOM { get; set; }
        public string PurchaseUOM { get; set; }
        public string ReportUOM { get; set; }
        public bool AutoUOMConversion { get; set; }
        public bool BackOrderControl { get; set; }
        /// <summary>
        /// The DateTime fields come out as DateTime.MinValue when the JSON omits them.
        /// </summary>
        public DateTime LastModified { get; set; }
        public string LastModifiedUserID { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        public string CreatedUserID { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool IsActive { get; set; }
        public bool Discontinued { get; set; }
        public string SNFormatName { get; set; }
        public bool IsCalcBonusPoint { get; set; }
        public decimal MarkupRatio { get; set; }
        public string GlobalCode { get; set; }
        public string ExternalLink { get; set; }
        /// <summary>
        /// The quantity fields are decimals and default to 0 when missing.
        /// </summary>
        public decimal BalQty { get; set; }
        public decimal BalUOMQty { get; set; }
        public decimal MinQty { get; set; }
        public decimal MaxQty { get; set; }
        public decimal ReOrderLvl { get; set; }
        public decimal ReOrderQty { get; set; }
        public string Remark1 { get; set; }
        public string Remark2 { get; set; }
    }

    /// <summary>
    /// Items is null if it is absent from the JSON, so check it before iterating.
    /// </summary>
    public class JsonItemsResponse
    {
        public bool Success { get; set; }
        public List<JsonItem> Items { get; set; }
    }
}
