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
        /// Maps an entity name to its factory name; unknown or null input returns null.
        /// </summary>
        public static string ConvertToFactoryType(string entityType)
        {
            string solution = null;

            switch (entityType)
            {
                case GarnoTecEntityType.Project:
                    solution = "Project";
                    break;
                case GarnoTecEntityType.Company:
                    solution = "AllPossibleCompanies";
                    break;
                case GarnoTecEntityType.Contact:
                    solution = "AllPossibleContacts";
                    break;
                case GarnoTecEntityType.ProjectCompany:
                    solution = "JHA_Contractor";
                    break;
                case GarnoTecEntityType.ProjectContact:
                    solution = "JHA_Contact";
                    break;
            }

            return solution;
        }
    }
}
