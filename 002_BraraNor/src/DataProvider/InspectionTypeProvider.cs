using System;
using System.Collections.Generic;
using System.Linq;
using Lex.Db;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;
using BraraNor.Services;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// Inspection types form a tree through parentId/parentIdValue, where a parentIdValue of 0
    /// marks a root.
    /// </summary>
    public sealed class InspectionTypeProvider: BaseProvider<InspectionType>, IInspectionTypeProvider
    {
        private const string parentIdValueIndex = "parentIdValue";
        public InspectionTypeProvider()
        {
            LexInstance.Map<InspectionType>().Automap(i => i.Id);
            // Case-insensitive, so SelectByCode finds a type whatever the casing of the code
            // passed in.
            LexInstance.Map<InspectionType>().WithIndex("Code", i => i.code, StringComparer.OrdinalIgnoreCase);
            LexInstance.Map<InspectionType>().WithIndex(parentIdValueIndex, i => i.parentIdValue);
            LexInstance.Initialize();
        }

        /// <summary>
        /// If several types share a code ignoring case, the first one from the index wins.
        /// </summary>
        public InspectionType SelectByCode(string code)
        {
            var types = Table.IndexQueryByKey<string>("Code", code).ToList();
            if (types != null && types.Count > 0)
            {
                return types[0];
            }
            return null;
        }

        /// <summary>
        /// Walks up to the root category and returns its inspection type; only child categories
        /// inherit the type this way. A caller-supplied provider is left open, one created here is
        /// disposed.
        /// </summary>
        public int SelectInspectionTypeIdByCategoryId(int categoryId, ICategoryProvider db = null)
        {
            bool mustDispose = false;
            if (db == null)
            {
                mustDispose = true;
                db = ServiceLocator.Current.Get<ICategoryProvider>();
            }
                
            try
            {
                Category cat =  db.SelectById(categoryId);

                // A missing category id makes SelectById's result dereferenced here, and a parent
                // cycle would never end.
                while (cat.ParentId.HasValue)
                {
                    cat = db.SelectById(cat.ParentId.Value);
                }

                return cat.InspectionTypeIdFK;
            }
            finally
            {
                if (mustDispose && db != null)
                {
                    db.Dispose();
                }
            }
        }

        /// <summary>
        /// Roots are normally found by parentIdValue 0; if none are found that way, rows with a
        /// null parentId are used instead, sorted by display order either way.
        /// </summary>
        public IEnumerable<InspectionType> SelectParentInspectionTypes()
        {
            // In some migrations to v3.12 or newer the parentIdValue might not be properly migrated.
            // Work around that if the following returns an empty result by using the parentId field.
            var result = Table.IndexQuery<int>(parentIdValueIndex).Where(i => i == 0)
                .ToList().OrderBy(o => o.displayOrder).ToArray<InspectionType>();
            if (result.Length == 0)
            {
                result = Table.ToList().Where(x => x.parentId == null).OrderBy(o => o.displayOrder).ToArray<InspectionType>();
            }

            return result;
        }

        
        public List<int> SelectAllId()
        {
            return Table.Select(i => i.Id).ToList();
        }

        /// <summary>
        /// Every type that has a parent, by display order.
        /// </summary>
        public InspectionType[] SelectSubInspectionTypes()
        {
            return Table.Where(i => i.parentId != null).OrderBy(i => i.displayOrder).ToArray();
        }

        /// <summary>
        /// Falls back to scanning every row when the index returns nothing for this parent.
        /// </summary>
        public IEnumerable<InspectionType> SelectByParentId(int parentId)
        {
            // Note: There was a bug in older migrated database where the primary key
            // was not set on the parentIdValue field. This attempts to work around that
            // by checking for both the key being set and checking the field value.
            var result = Table.IndexQueryByKey<int>(parentIdValueIndex, parentId).ToList().ToArray();
            if (result.Length == 0)
            {
                result = Table.Where(i => i.parentIdValue > 0 && i.parentIdValue.Equals(parentId)).ToArray();
            }
            return result;
        }

        /// <summary>
        /// Maps an inspection's observations to their top-level categories and returns the distinct
        /// inspection types of those categories.
        /// </summary>
        public InspectionType[] SelectInspectionTypesByInspectionId(int inspectionId, ObservationProvider observations, CategoryProvider categories)
        {
            // select all the unique categoryids for the inspection id
            var observationCategoryIds =
                observations.Table.Where(o => o.InspectionIdFK == inspectionId).Select(o => o.CategoryIdFK).Distinct().ToArray<int>();

            // select all the categories that correspond to the categoryIds
            var observationCategories = categories.Table.LoadByKeys(observationCategoryIds).ToArray<Category>();

            // select all parent categoryIds for those categories
            List<int> parentCategoryIds = new List<int>();
            foreach(Category c in observationCategories)
            {
                int? parentId = c.ParentId;
                // A category with no parent is its own top-level category.
                if (!parentId.HasValue)
                {
                    parentId = c.Id;
                }
                parentCategoryIds.Add(parentId.Value);
            }

            // Only the immediate parent is used, so this assumes categories are at most two levels
            // deep.
            var parentCategoryInspTypeIds =
                categories.Table.Where(c => parentCategoryIds.Contains(c.Id)).Select(c => c.InspectionTypeIdFK).Distinct().ToArray<int>();

            return Table.LoadByKeys(parentCategoryInspTypeIds).ToArray<InspectionType>();
        }
    }
}
