/*
 * Inspection type tree returned by the service, plus a helper that counts every node, both root
 * and nested, by depth-first recursion.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class GetInspectionTypesResponse : BaseWebServiceResponse
    {
        public DateTime configModifyDate { get; set; }

        public InspectionType[] inspectionTypes { get; set; }

        /// <summary>
        /// Adds one for a non-null node, then threads the running total through each child; a root
        /// with two leaf children, starting from 0, returns 3.
        /// </summary>
        private int Count(InspectionType type, int currentCount)
        {
            if (type != null)
            {
                currentCount++;

                if (type.inspectionTypes != null)
                {
                    foreach (InspectionType item in type.inspectionTypes)
                    {
                        currentCount = Count(item, currentCount);
                    }
                }
            }

            return currentCount;
        }

        public int TotalInspectionTypes()
        {
            int count = 0;

            // An empty array gives 0; inspectionTypes must not be null here, and each root's
            // subtree is added in turn.
            foreach (InspectionType item in inspectionTypes)
            {
                count = Count(item, count);
            }

            return count;
        }
    }
}
