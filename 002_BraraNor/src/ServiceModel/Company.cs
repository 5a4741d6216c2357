/*
 * Company record carrying its ID, its name and the contacts belonging to it.
 */
namespace BraraNor.ServiceModel
{
    public class Company
    {
        public Company() { }

        public int id { get; set; }
        public string name { get; set; }

        public Contact[] contacts { get; set; }
    }
}
