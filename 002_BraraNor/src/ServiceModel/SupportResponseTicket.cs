/*
 * Ticket reference with a long id, a key and a self string.
 */
namespace BraraNor.ServiceModel
{
    public class SupportResponseTicket
    {
        public SupportResponseTicket(){}

        public long id { get; set; }
        public string key { get; set; }
        public string self { get; set; }
    }
}
