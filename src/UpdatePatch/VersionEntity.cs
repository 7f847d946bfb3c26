/*
 * Holds version data for the patch. Its Product name falls back to Utilities.Default_Product_Name
 * whenever it is set to null or empty. TypekeyVersion pairs a type key with a dotted version
 * string. It orders instances by comparing five numeric segments from left to right and ignores
 * the type key.
 */
using System;
using System.Windows.Forms;

namespace UpdatePatch
{
    public class VersionEntity
    {
        private String _product = Utilities.Default_Product_Name;

        public VersionEntity()
        {
        }

        public Version Version { get; set; }
        public String DailyVersion { get; set; }
        public TypekeyVersion TypeKeyVersion { get; set; }
        public TypekeyVersion PlatformVersion { get; set; }
        public Version AdviseVersion { get; set; }
        public String AdviseInfo { get; set; }
        public String Product
        {
            get
            {
                return _product;
            }
            set
            {
                // Setting the current value again does nothing.
                if (_product != value)
                {
                    // For example, assigning "" or null stores the default product name, so
                    // Product is never left empty.
                    if (String.IsNullOrEmpty(value))
                    {
                        _product = Utilities.Default_Product_Name;
                    }
                    else
                    {
                        _product = value;
                    }
                }
            }
        }
    }

    public class TypekeyVersion : IComparable<TypekeyVersion>
    {
        public TypekeyVersion()
        {
        }

        public TypekeyVersion(String typekey, String ver)
            : this()
        {
            this.TypeKey = typekey;
            this.Version = ver;
        }

        public String TypeKey { get; set; }
        public String Version { get; set; }

        /// <summary>
        /// A null argument sorts below this instance, so the method returns 1.
        /// </summary>
        public int CompareTo(TypekeyVersion other)
        {
            if (other == null) return 1;
            Int32[] me = new Int32[5];
            Int32[] he = new Int32[5];
            String[] tmp;

            // Each Version string needs at least five dot-separated integers. Fewer parts throw
            // IndexOutOfRangeException, non-numeric parts throw FormatException, and parts after
            // the fifth are ignored.
            tmp = this.Version.Split('.');
            me[0] = Convert.ToInt32(tmp[0]);
            me[1] = Convert.ToInt32(tmp[1]);
            me[2] = Convert.ToInt32(tmp[2]);
            me[3] = Convert.ToInt32(tmp[3]);
            me[4] = Convert.ToInt32(tmp[4]);

            tmp = other.Version.Split('.');
            he[0] = Convert.ToInt32(tmp[0]);
            he[1] = Convert.ToInt32(tmp[1]);
            he[2] = Convert.ToInt32(tmp[2]);
            he[3] = Convert.ToInt32(tmp[3]);
            he[4] = Convert.ToInt32(tmp[4]);

            // The first differing segment decides the result, compared as numbers rather than
            // text. For example, 1.2.3.4.5 against 1.2.10.0.0 returns -1 at the third segment
            // because 3 is less than 10.
            if (me[0] != he[0])
            {
                if (me[0] > he[0]) return 1;
                else return -1;
            }
            else if (me[1] != he[1])
            {
                if (me[1] > he[1]) return 1;
                else return -1;
            }
            else if (me[2] != he[2])
            {
                if (me[2] > he[2]) return 1;
                else return -1;
            }
            else if (me[3] != he[3])
            {
                if (me[3] > he[3]) return 1;
                else return -1;
            }
            else if (me[4] != he[4])
            {
                if (me[4] > he[4]) return 1;
                else return -1;
            }
            else return 0;

        }
    }
}
