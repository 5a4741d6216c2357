/*
 * Contact record; companyID links the person to the owning company by that company's ID.
 */
namespace BraraNor.ServiceModel
{
    public class Contact
    {
        public Contact() { }

        public int id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public int companyID { get; set; }
    }
}
