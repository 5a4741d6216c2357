/*
 * Holds one selectable row. It carries a string Identifier, display text, and selection, read-only
 * and type flags, plus an optional parent label and detail text for lists that mix item types. The
 * constructors chain into the parameterless one, which sets both flags to false. IsLifeThreat
 * looks up the row's numeric Id in the data dictionary.
 */
using System;
using Microsoft.AppCenter.Analytics;
using BraraNor.DataProvider.Abstraction;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// Row model for pickers. Equality and hashing depend only on the Identifier.
    /// </summary>
    public class MultiSelectItem : BaseViewModel
    {
        private string detailText;
        private const string LifeThreatDataDictionaryValueCode = "SEVERITY_LIFE_THREAT";

        /// <summary>
        /// Parses Identifier as an integer. "42" gives 42, while null or a non-numeric identifier
        /// such as "abc" gives 0.
        /// </summary>
        public int Id 
        {
            get
            {
                int value = 0;
                if (int.TryParse(Identifier, out value))
                    return value;
                else
                    return 0;
            }
        }

        public string Identifier { get; set; }

        public string DisplayValue { get; set; }

        private bool isSelected;
        /// <summary>
        /// Raises a change notification, so a checkmark bound to it updates when a picker toggles
        /// the row.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public bool IsReadOnly { get; set; }

        public MultiSelectItemType ItemType { get; set; }

        public string ParentLabel { get; set; }

        /// <summary>
        /// Stores the number as its decimal string, so an item built from 7 equals one built from
        /// "7".
        /// </summary>
        public MultiSelectItem(int id, string displayValue, bool isSelected = false, bool isReadOnly = false, MultiSelectItemType itemType = MultiSelectItemType.Generic)
            : this(id.ToString(), displayValue, isSelected, isReadOnly, itemType)
        {
            
        }

        public MultiSelectItem(string identifier, string displayValue, bool isSelected = false, bool isReadOnly = false, MultiSelectItemType itemType = MultiSelectItemType.Generic)
            : this()
        {
            this.Identifier = identifier;
            this.DisplayValue = displayValue;
            this.IsSelected = isSelected;     
            this.IsReadOnly = isReadOnly;
            this.ItemType = itemType;
        }

        /// <summary>
        /// The third argument passed on fills parentLabel in the chained constructor. The secondary
        /// button flag and detail text are set after that constructor runs.
        /// </summary>
        public MultiSelectItem(string identifier, string displayValue, string detailText, string parentLabel, bool secondaryButtonEnabled, bool isSelected = false, bool isReadOnly = false, MultiSelectItemType itemType = MultiSelectItemType.Generic)
            : this(identifier, displayValue, parentLabel, isSelected, isReadOnly, itemType)
        {
                this.SecondaryButtonEnabled = secondaryButtonEnabled;
                this.DetailText = detailText;
        }

        /// <summary>
        /// Assigning through the properties means IsSelected raises its notification even here.
        /// </summary>
        public MultiSelectItem()
        {
            IsSelected = false;
            IsReadOnly = false;
        }


        /**
         * A version of the constructor with a Parent Item Label field. 
         * Use this contructor when you have a recycler view that displays more than one Item Type
         * and you would like to provide a more descriptive clue which Item Type the overall IEnumerable List is comprised of.
         * 
         * ParentLabel can be null.
         */
        public MultiSelectItem(string identifier, string displayValue, string parentLabel, bool isSelected = false, bool isReadOnly = false, MultiSelectItemType itemType = MultiSelectItemType.Generic)
            : this()
        {
            this.Identifier = identifier;
            this.DisplayValue = displayValue;
            this.IsSelected = isSelected;
            this.IsReadOnly = isReadOnly;
            this.ParentLabel = parentLabel;
            this.ItemType = itemType;
        }

        public bool SecondaryButtonEnabled { get; set; }

        public string DetailText
        {
            get
            {
                return detailText;
            }
            set
            {
                detailText = value;
                NotifyPropertyChanged("DetailText");
            }
        }

        /// <summary>
        /// Anything that is not a MultiSelectItem compares unequal. Two items whose Identifiers are
        /// both null compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            MultiSelectItem objAsPart = obj as MultiSelectItem;
            if (objAsPart == null)
                return false;
            else
                return Identifier == objAsPart.Identifier;
        }

        /// <summary>
        /// Typed overload with the same rule. The cast to object makes the null check a plain
        /// reference comparison.
        /// </summary>
        public bool Equals(MultiSelectItem p)
        {
            if ((object)p == null)
            {
                return false;
            }

            return (Identifier == p.Identifier);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, since both use only Identifier.
            return Identifier?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Returning DisplayValue lets controls that render items through ToString show the label.
        /// </summary>
        public override string ToString()
        {
            return DisplayValue;
        }

        /// <summary>
        /// Returns false when the lookup returns null or a different Code. A non-numeric Identifier
        /// looks up Id 0.
        /// </summary>
        public bool IsLifeThreat(IDataDictionaryValueProvider dataDictionaryValueProvider)
        {
            var dataDictionaryValue = dataDictionaryValueProvider.SelectById(Id);
            return dataDictionaryValue?.Code == LifeThreatDataDictionaryValueCode;
        }
    }
}
