using System.Xml.Serialization;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Services;
using Newtonsoft.Json;

namespace BraraNor.Model
{
    /// <summary>
    /// A safe or unsafe observation recorded on a category during an inspection. It is unsafe when
    /// it has unsafe details. Count says how many times it was seen.
    /// </summary>
    public class Observation : Model
    {
        public int Id { get; set; }
        public int CategoryIdFK { get; set; }
        public int InspectionIdFK { get; set; }
        public int? UnsafeDetailsIdFK { get; set; }
        public int CompanyIdFK { get; set; }
        public int? ContactIdFK { get; set; }
        public int Count { get; set; }
        public string Comments { get; set; }

        /// <summary>
        /// Set once the server holds the observation.
        /// </summary>
        public bool Reconciled { get; set; }

        [XmlIgnore, JsonIgnore]
        public UnsafeDetails UnsafeDetails
        {
            get
            {
                if (!UnsafeDetailsIdFK.HasValue)
                {
                    return null;
                }

                using (var db = ServiceLocator.Current.Get<IUnsafeDetailsProvider>(true))
                {
                    return db.SelectById(UnsafeDetailsIdFK.Value);
                }
            }
        }

        public Category CategoryFromDb(ICategoryProvider db)
        {
            return db.SelectById(CategoryIdFK);
        }

        /// <summary>
        /// Looks the unsafe details up by this observation's id; null when there are none.
        /// </summary>
        public int? UnsafeDetailsIdFKFromDb(IUnsafeDetailsProvider db)
        {
            return db.SelectUnsafeDetailsIdByObservationId(Id);
        }
    }
}
