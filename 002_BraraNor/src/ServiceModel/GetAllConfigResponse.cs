/*
 * Configuration download that bundles the data dictionary, display labels and settings with the
 * date the configuration was last modified.
 */
using System;

namespace BraraNor.ServiceModel
{
    public class GetAllConfigResponse : BaseWebServiceResponse
    {
        public DateTime configModifyDate { get; set; }

        public DataDictionaryCategory[] dataDictionary { get; set; }

        public Label[] handheldLabels { get; set; }

        public Setting[] handheldSettings { get; set; }
    }
}
