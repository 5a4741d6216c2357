/*
 * Response holding one optional server id of an entity type. It resolves the id to a single
 * MultiSelectItem through the provider that Entity selects from the service locator.
 */
using Newtonsoft.Json;
using BraraNor.Services.Abstraction;
using BraraNor.ViewModel;
using System.Linq;
using BraraNor.DataProvider.Abstraction;

namespace BraraNor.Model.Collect.Responses
{
    public class GarnoTecSingleSelectListResponse : FormResponse<int?>
    {
        public GarnoTecSingleSelectListResponse()
        {
            InputControl = "snt_select";
        }

        public GarnoTecSingleSelectListResponse(string elementId, int? value, string entity)
            : base(elementId, value)
        {
            Entity = entity;
            InputControl = "snt_select";
        }

        [JsonProperty("entity")]
        public string Entity { get; set; }

        public MultiSelectItem ToMultiSelectItem(IServiceLocator serviceLocator)
        {
            // An unset value yields null instead of an item.
            if (Value == null)
            {
                return null;
            }

            MultiSelectItem item;

            switch (Entity)
            {
                case GarnoTecEntityType.Company:
                case GarnoTecEntityType.ProjectCompany:
                    // Each provider is disposed when its using block ends, after the item has been
                    // built.
                    using (var companyProvider = serviceLocator.Get<ICompanyProvider>(true))
                    {
                        // The company provider takes an array here, so the id is wrapped in a
                        // one-element array and only the first match is converted. No match leaves
                        // item null.
                        item = companyProvider.SelectByServerId(new[] { Value.Value })
                            .FirstOrDefault()
                            ?.ToMultiSelectItem(true);
                    }
                    break;
                case GarnoTecEntityType.Contact:
                case GarnoTecEntityType.ProjectContact:
                    using (var contactProvider = serviceLocator.Get<IContactProvider>(true))
                    {
                        // The contact provider is called with a single id, and the
                        // null-conditional leaves item null when nothing is returned.
                        item = contactProvider.SelectByServerId(Value.Value)
                            ?.ToMultiSelectItem(true);
                    }
                    break;
                case GarnoTecEntityType.Project:
                    using (var provider = serviceLocator.Get<IProjectProvider>(true))
                    {
                        item = provider.SelectById(Value.Value)
                            .ToMultiSelectItem();
                    }
                    break;
                default:
                    // A null Entity or any unrecognised value ends here.
                    throw new System.NotSupportedException("Unsupported Entity: " + Entity);
            }

            return item;
        }
    }
}
