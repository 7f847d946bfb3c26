/*
 * Holds one patch's descriptive data: readme files, type key, versions, product, flags, actions
 * and item names. The constructor sets every string to empty and every list to a new list, so none
 * starts out null. Product can't be set to null or empty, and each instance gets its own random
 * Key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace UpdatePatch
{
    public class PatchEntity
    {
        private string _product = Utilities.Default_Product_Name;

        public string ReadmeFile { get; set; }

        public string ReadmeCHTFile { get; set; }

        public string TypeKey { get; set; }

        public PatchTypeEnum PatchType { get; set; }

        public string BaseVersion { get; set; }

        public string PatchVersion { get; set; }

        public string Product
        {
            // A null or empty value falls back to the default product name, so Product never reads
            // as empty.
            set
            {
                if (_product != value)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        _product = Utilities.Default_Product_Name;
                    }
                    else
                    {
                        _product = value;
                    }
                }
            }
            get
            {
                return _product;
            }
        }

        public string ProductType { get; set; }

        public bool IsSrms { get; set; }

        public bool IsAccumulatedPerMonth { get; set; }

        public bool NoVersionCheck { get; set; }

        public string Key { get; set; }

        public string SysResourceId { get; set; }

        public string AdviseVersion { get; set; }

        public string AdviseInfo { get; set; }

        public List<ActionEntity> ActionList { get; set; }

        /// <summary>
        /// Only the constructor replaces this list. Other code fills it, and the item page shows
        /// one check box per entry.
        /// </summary>
        public List<string> PatchItems { get; private set; }

        public PatchEntity()
        {
            ReadmeFile = string.Empty;
            ReadmeCHTFile = string.Empty;
            TypeKey = string.Empty;
            PatchType = PatchTypeEnum.None;
            BaseVersion = string.Empty;
            PatchVersion = string.Empty;
            PatchItems = new List<string>();
            ActionList = new List<ActionEntity>();
            ProductType = string.Empty;
            IsSrms = false;
            IsAccumulatedPerMonth = false;
            NoVersionCheck = false;

            // Format "N" gives 32 hex digits with no hyphens, upper-cased here, e.g.
            // "3F2504E04F8911D39A0C0305E82C3301".
            Key = System.Guid.NewGuid().ToString("N").ToUpper();
            SysResourceId = string.Empty;

            AdviseVersion = string.Empty;
            AdviseInfo = string.Empty;
        }
    }
}
