/*
 * Entity-name constants that the GarnoTec responses switch on, plus a translation of each name
 * into a factory type string.
 */
namespace BraraNor.Model.Collect
{
    /// <summary>
    /// Entity names used by the GarnoTec select elements and responses.
    /// </summary>
    public static class GarnoTecEntityType
    {
        public const string Project = "project";
        public const string Contact = "contact";
        public const string Company = "company";

        public const string ProjectContact = "project_contact";
        public const string ProjectCompany = "project_company";
        
        /// <summary>
        /// Exact, case-sensitive match on the five constants. For example, "project_company" gives
        /// "JHA_Contractor" and "contact" gives "AllPossibleContacts".
        /// </summary>
        public static string ConvertToFactoryType(string entityType)
        {
            // Stays null unless a case matches, so any other input, including null, returns null
            // and callers must handle that.
            string factoryType = null;

            switch (entityType)
            {
                case GarnoTecEntityType.Project:
                    factoryType = "Project";
                    break;
                case GarnoTecEntityType.Company:
                    factoryType = "AllPossibleCompanies";
                    break;
                case GarnoTecEntityType.Contact:
                    factoryType = "AllPossibleContacts";
                    break;
                case GarnoTecEntityType.ProjectCompany:
                    factoryType = "JHA_Contractor";
                    break;
                case GarnoTecEntityType.ProjectContact:
                    factoryType = "JHA_Contact";
                    break;
            }

            return factoryType;
        }
    }
}
