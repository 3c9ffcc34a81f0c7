/*
 * Observable item record that inherits a GUID Id and timestamp properties from BaseDataObject and
 * adds item, cost, unit and audit fields. Each property is backed by a private field. All setters
 * except CompanyId write through the inherited SetProperty, while CompanyId assigns its field and
 * calls OnPropertyChanged itself. Fields start as empty strings, zeros, false or
 * DateTime.MinValue, so string properties read empty rather than null until something assigns
 * null. No property reads or updates another, so callers set each one separately.
 */
using System;

namespace RenlaLor.Models
{
    /// <summary>
    /// DocKey and ItemCode are separate from the inherited Id, which the base constructor fills
    /// with a new GUID string for every instance.
    /// </summary>
    public class Item : BaseDataObject
    {
        string text = string.Empty;
        string itemCode = string.Empty;
        long docKey = 0;
        int companyId = 0;
        string description = string.Empty;
        string desc2 = string.Empty;
        string furtherDescription = string.Empty;
        string itemGroup = string.Empty;
        string itemType = string.Empty;
        decimal assemblyCost = 0;
        string leadTime = string.Empty;
        bool stockControl = false;
        bool hasSerialNo = false;
        bool hasBatchNo = false;
        /// <summary>
        /// DutyRate is a string here, while ItemData stores a decimal under the same name, so
        /// moving a value between the two classes needs a parse or format step rather than a plain
        /// assignment.
        /// </summary>
        string dutyRate = string.Empty;
        string taxtype = string.Empty;
        string note = string.Empty;
        string imageFileName = string.Empty;
        int costingMethod = 0;
        /// <summary>
        /// Sales, purchase, report and base units are separate strings, and AutoUOMConversion is
        /// only a stored flag: no unit conversion happens in this class.
        /// </summary>
        string salesUOM = string.Empty;
        string purchaseUOM = string.Empty;
        string reportUOM = string.Empty;
        /// <summary>
        /// These DateTime values start at DateTime.MinValue and are independent of the inherited
        /// CreatedAt and UpdatedAt, which are DateTimeOffset and are never synchronised with them
        /// here.
        /// </summary>
        DateTime lastModified = DateTime.MinValue;
        string lastModifiedUserID = string.Empty;
        DateTime createdTimeStamp = DateTime.MinValue;
        string createdUserID = string.Empty;
        /// <summary>
        /// IsActive starts false, so a new Item reads as inactive until set; Discontinued is an
        /// unrelated flag with the same default.
        /// </summary>
        bool isActive = false;
        DateTime lastUpdate = DateTime.MinValue;
        string snFormatName = string.Empty;
        bool isCalcBonusPoint = false;
        /// <summary>
        /// MarkupRatio and AssemblyCost are only stored; no cost or price is computed from them
        /// here.
        /// </summary>
        decimal markupRatio = 0;
        bool hasPromoter = false;
        string globalCode = string.Empty;
        string itemBrand = string.Empty;
        string itemModel = string.Empty;
        /// <summary>
        /// LeadTimeDay is an int kept apart from the string LeadTime; no setter derives one from
        /// the other.
        /// </summary>
        int leadTimeDay = 0;
        string externalLink = string.Empty;
        bool discontinued = false;
        bool autoUOMConversion = false;
        string baseUOM = string.Empty;
        bool backOrderControl = false;
        string purchaseTaxType = string.Empty;

        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }
        public string ItemCode
        {
            get => itemCode;
            set => SetProperty(ref itemCode, value);
        }
        public long DocKey
        {
            get => docKey;
            set => SetProperty(ref docKey, value);
        }
        /// <summary>
        /// Unlike every other setter here, this one bypasses SetProperty: it writes the field and
        /// calls OnPropertyChanged with no explicit name on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        public int CompanyId
        {
            get => companyId;
            set
            {
                companyId = value;
                OnPropertyChanged();
            }
        }
        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }
        public string Desc2
        {
            get => desc2;
            set => SetProperty(ref desc2, value);
        }
        public string FurtherDescription
        {
            get => furtherDescription;
            set => SetProperty(ref furtherDescription, value);
        }
        public string ItemGroup
        {
            get => itemGroup;
            set => SetProperty(ref itemGroup, value);
        }
        public string ItemType
        {
            get => itemType;
            set => SetProperty(ref itemType, value);
        }
        public decimal AssemblyCost
        {
            get => assemblyCost;
            set => SetProperty(ref assemblyCost, value);
        }
        public string LeadTime
        {
            get => leadTime;
            set => SetProperty(ref leadTime, value);
        }
        public bool StockControl
        {
            get => stockControl;
            set => SetProperty(ref stockControl, value);
        }
        /// <summary>
        /// HasSerialNo and HasBatchNo are independent flags; both may be true at once, and nothing
        /// here checks StockControl first.
        /// </summary>
        public bool HasSerialNo
        {
            get => hasSerialNo;
            set => SetProperty(ref hasSerialNo, value);
        }
        public bool HasBatchNo
        {
            get => hasBatchNo;
            set => SetProperty(ref hasBatchNo, value);
        }
        public string DutyRate
        {
            get => dutyRate;
            set => SetProperty(ref dutyRate, value);
        }
        /// <summary>
        /// Taxtype and PurchaseTaxType are separate strings; setting one leaves the other as it
        /// was.
        /// </summary>
        public string Taxtype
        {
            get => taxtype;
            set => SetProperty(ref taxtype, value);
        }
        public string Note
        {
            get => note;
            set => SetProperty(ref note, value);
        }
        public string ImageFileName
        {
            get => imageFileName;
            set => SetProperty(ref imageFileName, value);
        }
        public int CostingMethod
        {
            get => costingMethod;
            set => SetProperty(ref costingMethod, value);
        }
        public string SalesUOM
        {
            get => salesUOM;
            set => SetProperty(ref salesUOM, value);
        }
        public string PurchaseUOM
        {
            get => purchaseUOM;
            set => SetProperty(ref purchaseUOM, value);
        }
        public string ReportUOM
        {
            get => reportUOM;
            set => SetProperty(ref reportUOM, value);
        }
        public DateTime LastModified
        {
            get => lastModified;
            set => SetProperty(ref lastModified, value);
        }
        public string LastModifiedUserID
        {
            get => lastModifiedUserID;
            set => SetProperty(ref lastModifiedUserID, value);
        }
        public DateTime CreatedTimeStamp
        {
            get => createdTimeStamp;
            set => SetProperty(ref createdTimeStamp, value);
        }
        public string CreatedUserID
        {
            get => createdUserID;
            set => SetProperty(ref createdUserID, value);
        }
        public bool IsActive
        {
            get => isActive;
            set => SetProperty(ref isActive, value);
        }
        public DateTime LastUpdate
        {
            get => lastUpdate;
            set => SetProperty(ref lastUpdate, value);
        }
        public string SNFormatName
        {
            get => snFormatName;
            set => SetProperty(ref snFormatName, value);
        }
        public bool IsCalcBonusPoint
        {
            get => isCalcBonusPoint;
            set => SetProperty(ref isCalcBonusPoint, value);
        }
        public decimal MarkupRatio
        {
            get => markupRatio;
            set => SetProperty(ref markupRatio, value);
        }
        public bool HasPromoter
        {
            get => hasPromoter;
            set => SetProperty(ref hasPromoter, value);
        }
        public string GlobalCode
        {
            get => globalCode;
            set => SetProperty(ref globalCode, value);
        }
        public string ItemBrand
        {
            get => itemBrand;
            set => SetProperty(ref itemBrand, value);
        }
        public string ItemModel
        {
            get => itemModel;
            set => SetProperty(ref itemModel, value);
        }
        public int LeadTimeDay
        {
            get => leadTimeDay;
            set => SetProperty(ref leadTimeDay, value);
        }
        public string ExternalLink
        {
            get => externalLink;
            set => SetProperty(ref externalLink, value);
        }
        public bool Discontinued
        {
            get => discontinued;
            set => SetProperty(ref discontinued, value);
        }
        public bool AutoUOMConversion
        {
            get => autoUOMConversion;
            set => SetProperty(ref autoUOMConversion, value);
        }
        public string BaseUOM
        {
            get => baseUOM;
            set => SetProperty(ref baseUOM, value);
        }
        public bool BackOrderControl
        {
            get => backOrderControl;
            set => SetProperty(ref backOrderControl, value);
        }
        public string PurchaseTaxType
        {
            get => purchaseTaxType;
            set => SetProperty(ref purchaseTaxType, value);
        }
    }
}
