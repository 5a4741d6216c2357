/*
 * Support reply whose result holds a SupportResponseTicket.
 */
namespace BraraNor.ServiceModel
{
    public class SupportResponse : BaseWebServiceResponse
    {
        public SupportResponse(){}

        public SupportResponseTicket result { get; set; }
    }
}
