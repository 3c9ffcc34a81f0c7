/*
 * Defines the SQLite row stored in the Items table and a display subclass that adds an image
 * source. ItemData carries the same properties as Item, with DutyRate as a decimal instead of a
 * string. It adds stock quantities, reorder values, remarks, a barcode and an image string, and
 * uses an autoincrementing integer Id as its primary key. Every setter writes its backing field
 * and then raises PropertyChanged by name, unconditionally, through a protected helper.
 * ItemdataImg reuses that helper for its extra ImageBinSource property, and nothing in either
 * class converts ImageBinStr into ImageBinSource.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using SQLite.Net.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// Maps to a table named Items rather than the class name, so any query written against the
    /// table must use that name.
    /// </summary>
    [Table("Items")]
    public class ItemData : INotifyPropertyChanged
    {
        private int _id;
        string text = string.Empty;
        /// <summary>
        /// Defaults to an empty string, not null, so reading code has to test for empty to know
        /// that no image text is stored.
        /// </summary>
        string imageBinStr = string.Empty;
        string itemCode = string.Empty;
        int companyId = 0;
        long docKey = 0;
        string description = string.Empty;
        string desc2 = string.Empty;
        string furtherDescription = string.Empty;
        string itemGroup = string.Empty;
        string itemType = string.Empty;
        decimal assemblyCost = 0m;
        string leadTime = string.Empty;
        /// <summary>
        /// StockControl, HasSerialNo and HasBatchNo are independent flags; none of them changes
        /// BalQty or any other quantity field.
        /// </summary>
        bool stockControl = false;
        bool hasSerialNo = false;
        bool hasBatchNo = false;
        /// <summary>
        /// Defaults to 0m. Item's DutyRate is text, so moving a value between the two classes is a
        /// conversion, not an assignment.
        /// </summary>
        decimal dutyRate = 0m;
        string taxtype = string.Empty;
        string note = string.Empty;
        string imageFileName = string.Empty;
        int costingMethod = 0;
        string salesUOM = string.Empty;
        string purchaseUOM = string.Empty;
        string reportUOM = string.Empty;
        /// <summary>
        /// Dates default to DateTime.MinValue, so a row that was never given a date reports the
        /// earliest DateTime rather than null.
        /// </summary>
        DateTime lastModified = DateTime.MinValue;
        string lastModifiedUserID = string.Empty;
        DateTime createdTimeStamp = DateTime.MinValue;
        string createdUserID = string.Empty;
        /// <summary>
        /// IsActive starts false, so a new row reads as inactive until it is set; Discontinued is a
        /// separate flag with the same default.
        /// </summary>
        bool isActive = false;
        DateTime lastUpdate = DateTime.MinValue;
        string snFormatName = string.Empty;
        bool isCalcBonusPoint = false;
        decimal markupRatio = 0m;
        bool hasPromoter = false;
        string globalCode = string.Empty;
        string itemBrand = string.Empty;
        string itemModel = string.Empty;
        /// <summary>
        /// LeadTimeDay is an int held apart from the string LeadTime; neither setter updates the
        /// other.
        /// </summary>
        int leadTimeDay = 0;
        string externalLink = string.Empty;
        bool discontinued = false;
        bool autoUOMConversion = false;
        /// <summary>
        /// UOM strings and AutoUOMConversion are only stored; no setter performs any unit
        /// conversion.
        /// </summary>
        string baseUOM = string.Empty;
        bool backOrderControl = false;
        string purchaseTaxType = string.Empty;
        /// <summary>
        /// BalQty and BalUOMQty are two independent balances; no setter converts between them using
        /// the UOM fields.
        /// </summary>
        decimal balQty = 0m;
        decimal balUOMQty = 0m;
        /// <summary>
        /// MinQty and MaxQty are stored as given; no setter checks that MinQty is at most MaxQty,
        /// so a row may hold MinQty 10 and MaxQty 5.
        /// </summary>
        decimal minQty = 0m;
        decimal maxQty = 0m;
        string remark1 = string.Empty;
        string remark2 = string.Empty;
        string barcode = string.Empty;
        /// <summary>
        /// ReOrderLvl and ReOrderQty are plain stored values; no reorder decision is computed from
        /// BalQty here.
        /// </summary>
        decimal reOrderLvl = 0m;
        decimal reOrderQty = 0m;
        /// <summary>
        /// CountedQty is separate from BalQty, so entering a count does not change the balance. A
        /// difference, such as BalQty 12 against CountedQty 10 giving 2, is not computed in this
        /// class.
        /// </summary>
        decimal countedQty = 0m;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Protected so that ItemdataImg can raise notifications for ImageBinSource; when
        /// PropertyChanged has no subscribers it is null, and the call does nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// SQLite.Net fills this with the generated row id on insert. A new ItemData keeps 0 until
        /// then, and that assignment also raises PropertyChanged.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => _id;
            set { _id = value; OnPropertyChanged(nameof(Id)); }
        }

        public int CompanyId
        {
            get => companyId;
            set
            {
                companyId = value;
                OnPropertyChanged(nameof(CompanyId));
            }
        }

        public string Text
        {
            get => text;
            set
            {
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// Setting this does not refresh ImageBinSource on an ItemdataImg; only the ImageBinStr
        /// notification is raised.
        /// </summary>
        public string ImageBinStr
        {
            get => imageBinStr;
            set
            {
                imageBinStr = value;
                OnPropertyChanged(nameof(ImageBinStr));
            }
        }

        /// <summary>
        /// No index or unique attribute is declared on ItemCode or CompanyId, so the schema allows
        /// several rows with the same code for one company.
        /// </summary>
        public string ItemCode
        {
            get => itemCode;
            set
            {
                itemCode = value;
                OnPropertyChanged(nameof(ItemCode));
            }
        }

        public long DocKey
        {
            get => docKey;
            set
            {
                docKey = value;
                OnPropertyChanged(nameof(DocKey));
            }
        }

        public string Description
        {
            get => description;
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public string Desc2
        {
            get => desc2;
            set
            {
                desc2 = value;
                OnPropertyChanged(nameof(Desc2));
            }
        }

        public string FurtherDescription
        {
            get => furtherDescription;
            set
            {
                furtherDescription = value;
                OnPropertyChanged(nameof(FurtherDescription));
            }
        }

        public string ItemGroup
        {
            get => itemGroup;
            set
            {
                itemGroup = value;
                OnPropertyChanged(nameof(ItemGroup));
            }
        }

        public string ItemType
        {
            get => itemType;
            set
            {
                itemType = value;
                OnPropertyChanged(nameof(ItemType));
            }
        }

        public decimal AssemblyCost
        {
            get => assemblyCost;
            set
            {
                assemblyCost = value;
                OnPropertyChanged(nameof(AssemblyCost));
            }
        }

        public string LeadTime
        {
            get => leadTime;
            set
            {
                leadTime = value;
                OnPropertyChanged(nameof(LeadTime));
            }
        }

        public bool StockControl
        {
            get => stockControl;
            set
            {
                stockControl = value;
                OnPropertyChanged(nameof(StockControl));
            }
        }

        public bool HasSerialNo
        {
            get => hasSerialNo;
            set
            {
                hasSerialNo = value;
                OnPropertyChanged(nameof(HasSerialNo));
            }
        }

        public bool HasBatchNo
        {
            get => hasBatchNo;
            set
            {
                hasBatchNo = value;
                OnPropertyChanged(nameof(HasBatchNo));
            }
        }

        public decimal DutyRate
        {
            get => dutyRate;
            set
            {
                dutyRate = value;
                OnPropertyChanged(nameof(DutyRate));
            }
        }

        public string Taxtype
        {
            get => taxtype;
            set
            {
                taxtype = value;
                OnPropertyChanged(nameof(Taxtype));
            }
        }

        public string Note
        {
            get => note;
            set
            {
                note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        public string ImageFileName
        {
            get => imageFileName;
            set
            {
                imageFileName = value;
                OnPropertyChanged(nameof(ImageFileName));
            }
        }

        public int CostingMethod
        {
            get => costingMethod;
            set
            {
                costingMethod = value;
                OnPropertyChanged(nameof(CostingMethod));
            }
        }

        public string SalesUOM
        {
            get => salesUOM;
            set
            {
                salesUOM = value;
                OnPropertyChanged(nameof(SalesUOM));
            }
        }

        public string PurchaseUOM
        {
            get => purchaseUOM;
            set
            {
                purchaseUOM = value;
                OnPropertyChanged(nameof(PurchaseUOM));
            }
        }

        public string ReportUOM
        {
            get => reportUOM;
            set
            {
                reportUOM = value;
                OnPropertyChanged(nameof(ReportUOM));
            }
        }

        public DateTime LastModified
        {
            get => lastModified;
            set
            {
                lastModified = value;
                OnPropertyChanged(nameof(LastModified));
            }
        }

        public string LastModifiedUserID
        {
            get => lastModifiedUserID;
            set
            {
                lastModifiedUserID = value;
                OnPropertyChanged(nameof(LastModifiedUserID));
            }
        }

        public DateTime CreatedTimeStamp
        {
            get => createdTimeStamp;
            set
            {
                createdTimeStamp = value;
                OnPropertyChanged(nameof(CreatedTimeStamp));
            }
        }

        public string CreatedUserID
        {
            get => createdUserID;
            set
            {
                createdUserID = value;
                OnPropertyChanged(nameof(CreatedUserID));
            }
        }

        public bool IsActive
        {
            get => isActive;
            set
            {
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        /// <summary>
        /// LastUpdate and LastModified are separate values; setting one leaves the other untouched.
        /// </summary>
        public DateTime LastUpdate
        {
            get => lastUpdate;
            set
            {
                lastUpdate = value;
                OnPropertyChanged(nameof(LastUpdate));
            }
        }

        public string SNFormatName
        {
            get => snFormatName;
            set
            {
                snFormatName = value;
                OnPropertyChanged(nameof(SNFormatName));
            }
        }

        public bool IsCalcBonusPoint
        {
            get => isCalcBonusPoint;
            set
            {
                isCalcBonusPoint = value;
                OnPropertyChanged(nameof(IsCalcBonusPoint));
            }
        }

        public decimal MarkupRatio
        {
            get => markupRatio;
            set
            {
                markupRatio = value;
                OnPropertyChanged(nameof(MarkupRatio));
            }
        }

        public bool HasPromoter
        {
            get => hasPromoter;
            set
            {
                hasPromoter = value;
                OnPropertyChanged(nameof(HasPromoter));
            }
        }

        public string GlobalCode
        {
            get => globalCode;
            set
            {
                globalCode = value;
                OnPropertyChanged(nameof(GlobalCode));
            }
        }

        public string ItemBrand
        {
            get => itemBrand;
            set
            {
                itemBrand = value;
                OnPropertyChanged(nameof(ItemBrand));
            }
        }

        public string ItemModel
        {
            get => itemModel;
            set
            {
                itemModel = value;
                OnPropertyChanged(nameof(ItemModel));
            }
        }

        public int LeadTimeDay
        {
            get => leadTimeDay;
            set
            {
                leadTimeDay = value;
                OnPropertyChanged(nameof(LeadTimeDay));
            }
        }

        public string ExternalLink
        {
            get => externalLink;
            set
            {
                externalLink = value;
                OnPropertyChanged(nameof(ExternalLink));
            }
        }

        public bool Discontinued
        {
            get => discontinued;
            set
            {
                discontinued = value;
                OnPropertyChanged(nameof(Discontinued));
            }
        }

        public bool AutoUOMConversion
        {
            get => autoUOMConversion;
            set
            {
                autoUOMConversion = value;
                OnPropertyChanged(nameof(AutoUOMConversion));
            }
        }

        public string BaseUOM
        {
            get => baseUOM;
            set
            {
                baseUOM = value;
                OnPropertyChanged(nameof(BaseUOM));
            }
        }

        public bool BackOrderControl
        {
            get => backOrderControl;
            set
            {
                backOrderControl = value;
                OnPropertyChanged(nameof(BackOrderControl));
            }
        }

        public string PurchaseTaxType
        {
            get => purchaseTaxType;
            set
            {
                purchaseTaxType = value;
                OnPropertyChanged(nameof(PurchaseTaxType));
            }
        }

        /// <summary>
        /// A decimal balance with no lower bound; a negative value is stored and announced like any
        /// other.
        /// </summary>
        public decimal BalQty
        {
            get => balQty;
            set
            {
                balQty = value;
                OnPropertyChanged(nameof(BalQty));
            }
        }

        public decimal BalUOMQty
        {
            get => balUOMQty;
            set
            {
                balUOMQty = value;
                OnPropertyChanged(nameof(BalUOMQty));
            }
        }

        public decimal MinQty
        {
            get => minQty;
            set
            {
                minQty = value;
                OnPropertyChanged(nameof(MinQty));
            }
        }

        public decimal MaxQty
        {
            get => maxQty;
            set
            {
                maxQty = value;
                OnPropertyChanged(nameof(MaxQty));
            }
        }

        public string Remark1
        {
            get => remark1;
            set
            {
                remark1 = value;
                OnPropertyChanged(nameof(Remark1));
            }
        }

        public string Remark2
        {
            get => remark2;
            set
            {
                remark2 = value;
                OnPropertyChanged(nameof(Remark2));
            }
        }

        /// <summary>
        /// A single string with no uniqueness constraint, so each row holds at most one barcode and
        /// two rows may share one.
        /// </summary>
        public string Barcode
        {
            get => barcode;
            set
            {
                barcode = value;
                OnPropertyChanged(nameof(Barcode));
            }
        }

        public decimal ReOrderLvl
        {
            get => reOrderLvl;
            set
            {
                reOrderLvl = value;
                OnPropertyChanged(nameof(ReOrderLvl));
            }
        }

        public decimal ReOrderQty
        {
            get => reOrderQty;
            set
            {
                reOrderQty = value;
                OnPropertyChanged(nameof(ReOrderQty));
            }
        }

        public decimal CountedQty
        {
            get => countedQty;
            set
            {
                countedQty = value;
                OnPropertyChanged(nameof(CountedQty));
            }
        }
    }

    /// <summary>
    /// Adds a displayable ImageSource on top of every ItemData property, so an instance can be used
    /// wherever an ItemData is expected.
    /// </summary>
    public class ItemdataImg : ItemData
    {
        /// <summary>
        /// Initialised from string.Empty through the implicit string-to-ImageSource conversion of
        /// Xamarin.Forms; ImageBinStr is never consulted.
        /// </summary>
        ImageSource imageBinSource = string.Empty;

        public ImageSource ImageBinSource
        {
            get => imageBinSource;
            // Raises PropertyChanged for ImageBinSource on every set through the protected
            // OnPropertyChanged of ItemData.
            set
            {
                imageBinSource = value;
                OnPropertyChanged(nameof(ImageBinSource));
            }
        }
    }
}
