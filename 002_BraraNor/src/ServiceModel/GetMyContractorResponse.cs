/*
 * Contractor companies together with their contacts. TotalContractors counts each company plus its
 * contacts, so two companies with three contacts in total give 5; null contacts count as none.
 */
namespace BraraNor.ServiceModel
{
    public class GetMyContractorResponse : BaseWebServiceResponse
    {
        public Company[] results { get; set; }

        public int TotalContractors()
        {
            int count = 0;

            foreach (Company item in results)
            {
                count++;
                count += item.contacts == null ? 0 : item.contacts.Length;
            }

            return count;
        }
    }
}
