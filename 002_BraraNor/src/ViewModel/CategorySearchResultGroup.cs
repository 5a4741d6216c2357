/*
 * A list of category search result rows that also carries its section's id, name and short name,
 * all fixed at construction.
 */
using System.Collections.Generic;

namespace BraraNor.ViewModel
{
    /// <summary>
    /// One titled section of the category search results.
    /// </summary>
    public class CategorySearchResultGroup : List<CategorySearchResultListItemViewModel>
    {
        /// <summary>
        /// The group starts empty; rows are added through the inherited List methods.
        /// </summary>
        public CategorySearchResultGroup(int id, string name, string shortName)
        {
            Id = id;
            Name = name;
            ShortName = shortName;
        }

        public int Id { get; }

        public string Name { get; }

        public string ShortName { get; }
    }
}
