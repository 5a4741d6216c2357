using System;
using System.Xml.Serialization;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    /// <summary>
    /// A checklist category. Ids are the server's; a category without a parent is a top-level
    /// category of an inspection type, one with a parent is a subcategory.
    /// </summary>
    public class Category : Model
    {
        public int Id { get; set; }

        /// <summary>
        /// Stored as parentIdValue, where 0 means "no parent".
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public int? ParentId
        {
            get { return parentIdValue > 0 ? parentIdValue : (int?)null; }
            set { parentIdValue = value ?? 0; }
        }
        public int parentIdValue { get; set; }

        public int InspectionTypeIdFK { get; set; }
        public int DisplayOrder { get; set; }
        public string Label { get; set; }

        /// <summary>
        /// When an observation was last recorded on this category or one of its subcategories on
        /// this device; orders the recent categories.
        /// </summary>
        public DateTime? LastObservedLocally { get; set; }

        [XmlIgnore, JsonIgnore]
        public InspectionType InspectionType
        {
            get
            {
                using (var db = ServiceLocator.Current.Get<IInspectionTypeProvider>(true))
                {
                    return InspectionTypeFromDb(db);
                }
            }
        }

        public InspectionType InspectionTypeFromDb(IInspectionTypeProvider db)
        {
            return db.SelectById(InspectionTypeIdFK);
        }

        /// <summary>
        /// Null for a top-level category.
        /// </summary>
        public Category ParentCategoryFromDb(ICategoryProvider db)
        {
            return ParentId.HasValue ? db.SelectById(ParentId.Value) : null;
        }
    }
}
