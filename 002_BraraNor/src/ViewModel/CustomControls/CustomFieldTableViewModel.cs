/*
 * Loads the custom fields that an inspection type defines for one entity type, orders them by
 * display order and wraps each in an editor view model prefilled with the value stored for the
 * given record. The table owns the list, and each field's view model reports whether it holds an
 * answer and turns that answer into a storable value. MissingRequiredFields feeds validation on
 * the owning screen. Save deletes each field's stored values for the record before storing the new
 * answer, so after a save the record holds at most one value per field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Delegates;
using BraraNor.Model;
using BraraNor.Services;

namespace BraraNor.ViewModel.CustomControls
{
    /// <summary>
    /// The custom fields an inspection type defines for one record (an inspection, say), each
    /// with its editor filled from the stored value; Save writes the answers back.
    /// </summary>
    public class CustomFieldTableViewModel : BaseViewModel
    {
        private bool _Visible;

        public CustomFieldTableViewModel(EntityType entityType, int inspectionTypeId, int entityId, INavigationDelegate navigationDelegate)
        {
            EntityType = entityType;
            EntityId = entityId;
            NavigationDelegate = navigationDelegate;
            // The three providers are used only while the fields are built, because every field
            // reads its stored value through them here. They are disposed once the list is
            // complete, so the lookup picker's command opens its own provider later.
            using (var fieldDb = ServiceLocator.Current.Get<ICustomDataFieldProvider>(true))
            using (var valueDb = ServiceLocator.Current.Get<ICustomDataValueProvider>(true))
            using (var ddDb = ServiceLocator.Current.Get<IDataDictionaryValueProvider>(true))
            {
                Fields = fieldDb.SelectByInspectionTypeAndEntityType(inspectionTypeId, entityType).OrderBy(f => f.displayOrder)
                    .Select(f => new CustomFieldViewModel(f, entityId, valueDb, ddDb, this)).ToList();
            }
        }

        public EntityType EntityType { get; }

        public int EntityId { get; }

        public List<CustomFieldViewModel> Fields { get; }

        /// <summary>
        /// Whether the fields are shown (their section is open).
        /// </summary>
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                NotifyPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// The labels of the required fields left empty.
        /// </summary>
        public string[] MissingRequiredFields()
        {
            // A required field counts as missing by its HasValue rule, so text of only spaces or a
            // lookup with id 0 is missing. For example, two required fields with one left empty
            // give a one-label array.
            return Fields.Where(f => f.Field.required && !f.HasValue).Select(f => f.Label).ToArray();
        }

        /// <summary>
        /// Replaces the record's stored values with the answers; an empty answer stores nothing.
        /// </summary>
        public void Save()
        {
            using (var valueDb = ServiceLocator.Current.Get<ICustomDataValueProvider>(true))
            {
                foreach (var field in Fields)
                {
                    // ToArray takes the full list of this field's old values before the first
                    // Delete runs; stored values are re-read for every field and filtered to this
                    // one.
                    foreach (var old in valueDb.SelectByEntityTypeAndEntityId(EntityType, EntityId).Where(v => v.customDataFieldIdFK == field.Field.Id).ToArray())
                    {
                        valueDb.Delete(old);
                    }
                    // An empty answer gives null, so the field ends with no stored value at all
                    // once its old ones are deleted.
                    var value = field.ToValue(EntityType, EntityId);
                    if (value != null)
                    {
                        valueDb.Save(value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One custom field and the editor of its kind: an entry for text, a number picker, a date
    /// picker (with "No Date") or a value picker over the field's data dictionary category.
    /// </summary>
    public class CustomFieldViewModel
    {
        public CustomFieldViewModel(CustomDataField field, int entityId, ICustomDataValueProvider valueDb, IDataDictionaryValueProvider ddDb, BaseViewModel owner)
        {
            Field = field;
            Label = field.Name;
            // The field's data type picks both Type and the editor; any type other than date,
            // number or lookup falls to a text entry.
            switch (field.dataType)
            {
                case CustomDataType.Date:
                    Type = CustomFieldViewModelType.Date;
                    // Null when nothing is stored; the picker then starts on No Date, with today
                    // only as the position it opens at.
                    var date = valueDb.SelectValueDate(field.Id, field.entityType, entityId)?.Value;
                    Editor = new DateTimePickerViewModel
                    {
                        Label = Label,
                        IsRequired = field.required,
                        NullDateEnabled = true,
                        NullDateSelected = !date.HasValue,
                        SelectedDate = date ?? DateTime.Today,
                    };
                    break;
                case CustomDataType.Numeric:
                    Type = CustomFieldViewModelType.Numeric;
                    // When nothing is stored, null is passed as the picker's starting number.
                    Editor = new NumberPickerViewModel(Label, valueDb.SelectValueNumber(field.Id, field.entityType, entityId)?.value, field.required);
                    break;
                case CustomDataType.Lookup:
                    Type = CustomFieldViewModelType.Lookup;
                    var chosen = valueDb.SelectValueLookup(field.Id, field.entityType, entityId);
                    // With no stored choice the label is null and the id is 0, which HasValue
                    // reads as no answer. A stored id whose dictionary value is not found keeps
                    // the id but shows no label.
                    var picker = new ValuePickerViewModel(Label, chosen == null ? null : ddDb.SelectById(chosen.dataDictionaryValueId)?.Label,
                        chosen?.dataDictionaryValueId ?? 0, field.required);
                    // The command runs on the owning screen and reads picker.ValueId when tapped,
                    // so the select list opens on the current choice rather than the stored one.
                    picker.Command = owner.GetCommand(async () =>
                    {
                        string typeCode;
                        using (var typeDb = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
                        {
                            // The inspection type code is fetched each time the list opens and is
                            // passed as the secondary item id alongside the field's lookup
                            // category.
                            typeCode = typeDb.SelectById(field.inspectionTypeIdFK)?.code;
                        }
                        var select = new SimpleItemSelectViewModel("DDValue", picker.ValueId.ToString(), Label, field.lookupCategoryCode,
                            SecondaryItemId: typeCode, NullSelectEnabled: !field.required, action: item =>
                            {
                                // An optional field may select nothing; the callback then gets
                                // null and clears the picker to no label and id 0.
                                picker.Value = item?.DisplayValue;
                                picker.ValueId = item?.Id ?? 0;
                            });
                        await owner.NavigationDelegate.PushPopupAsync("BraraNor.View.SimpleItemSelectPage", select, owner.NavigationDelegate);
                    });
                    Editor = picker;
                    break;
                default:
                    Type = CustomFieldViewModelType.Text;
                    Editor = new EntryPickerViewModel(Label, valueDb.SelectValueText(field.Id, field.entityType, entityId)?.value, field.required, true);
                    break;
            }
        }

        public CustomDataField Field { get; }

        public string Label { get; }

        public CustomFieldViewModelType Type { get; }

        /// <summary>
        /// The editor's view model: DateTimePickerViewModel, NumberPickerViewModel,
        /// ValuePickerViewModel or EntryPickerViewModel, by Type.
        /// </summary>
        public BaseViewModel Editor { get; }

        public bool HasValue
        {
            get
            {
                switch (Editor)
                {
                    case DateTimePickerViewModel date: return date.HasValue;
                    case NumberPickerViewModel number: return number.HasValue;
                    case ValuePickerViewModel lookup: return lookup.ValueId != 0;
                    // Text counts only if it has a non-space character, so "   " is empty.
                    default: return !string.IsNullOrWhiteSpace(((EntryPickerViewModel)Editor).Value);
                }
            }
        }

        /// <summary>
        /// The answer as a value to store; null when the field is left empty.
        /// </summary>
        public CustomDataValue ToValue(EntityType entityType, int entityId)
        {
            // Every case below runs only after this check, so each editor holds an answer when it
            // is read.
            if (!HasValue)
            {
                return null;
            }
            switch (Editor)
            {
                // Only the date part is stored; the time of SelectedDate is dropped.
                case DateTimePickerViewModel date: return new CustomDataValueDate(date.SelectedDate.Date, entityType, entityId, Field.Id);
                case NumberPickerViewModel number: return new CustomDataValueNumeric(number.NumberValue.Value, entityType, entityId, Field.Id);
                case ValuePickerViewModel lookup: return new CustomDataValueLookup(lookup.ValueId, entityType, entityId, Field.Id);
                // Text is stored trimmed: " abc " becomes "abc".
                default: return new CustomDataValueText(((EntryPickerViewModel)Editor).Value.Trim(), entityType, entityId, Field.Id);
            }
        }
    }
}
