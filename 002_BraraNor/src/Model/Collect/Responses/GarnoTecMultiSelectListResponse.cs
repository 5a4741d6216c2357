/*
 * Response holding several server ids of one entity type. It resolves them into MultiSelectItem
 * objects through a data provider taken from the service locator. The Entity string picks the
 * provider: both company kinds share one, both contact kinds share another, and projects use their
 * own.
 */
using Newtonsoft.Json;
using BraraNor.Services.Abstraction;
using BraraNor.ViewModel;
using System.Linq;
using BraraNor.DataProvider.Abstraction;

namespace BraraNor.Model.Collect.Responses
{
    public class GarnoTecMultiSelectListResponse : FormResponse<int[]>
    {
        public GarnoTecMultiSelectListResponse()
        {
            InputControl = "snt_multi_select";
        }

        public GarnoTecMultiSelectListResponse(string elementId, int[] value, string entity)
            : base(elementId, value) 
        {
            Entity = entity;
            InputControl = "snt_multi_select";
        }

        [JsonProperty("entity")]
        public string Entity { get; set; }

        public MultiSelectItem[] ToMultiSelectItems(IServiceLocator serviceLocator)
        {
            // An unset value yields an empty array rather than null.
            if (Value == null)
            {
                return new MultiSelectItem[0];
            }

            MultiSelectItem[] items;

            // Project-scoped company and contact kinds reuse the plain company and contact
            // providers. A null Entity or any unlisted string reaches default and throws
            // NotSupportedException.
            switch(Entity)
            {
                case GarnoTecEntityType.Company:
                case GarnoTecEntityType.ProjectCompany:
                    using (var companyProvider = serviceLocator.Get<ICompanyProvider>(true))
                    {
                        // ToArray runs inside the using block, so all results are read before the
                        // provider is disposed.
                        items = companyProvider.SelectByServerId(Value)
                            .Select(c => c.ToMultiSelectItem(true))
                            .ToArray();
                    }
                    break;
                case GarnoTecEntityType.Contact:
                case GarnoTecEntityType.ProjectContact:
                    using (var contactProvider = serviceLocator.Get<IContactProvider>(true))
                    {
                        items = contactProvider.SelectByServerId(Value)
                            .Select(c => c.ToMultiSelectItem(true))
                            .ToArray();
                    }
                    break;
                case GarnoTecEntityType.Project:
                    using (var projectProvider = serviceLocator.Get<IProjectProvider>(true))
                    {
                        // Projects are looked up with SelectById rather than SelectByServerId,
                        // passing the same id array.
                        items = projectProvider.SelectById(Value)
                            .Select(p => p.ToMultiSelectItem())
                            .ToArray();
                    }
                    break;
                default:
                    throw new System.NotSupportedException("Unsupported Entity: " + Entity);
            }

            return items;
        }
    }
}
