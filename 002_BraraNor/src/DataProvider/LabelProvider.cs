using System.Linq;
using BraraNor.DataProvider.Abstraction;
using BraraNor.Model;

namespace BraraNor.DataProvider
{
    /// <summary>
    /// The zone's labels under local keys, indexed by code.
    /// </summary>
    public sealed class LabelProvider : BaseProvider<Label>, ILabelProvider
    {
        private const string CodeIndex = "Code";

        public LabelProvider()
        {
            LexInstance.Map<Label>().Automap(i => i.Id, true)
                .WithIndex(CodeIndex, i => i.Code);
            LexInstance.Initialize();
        }

        /// <summary>
        /// With a type code, only that type's label matches; without one, the label for all types
        /// is preferred over a type's own. Null when nothing matches.
        /// </summary>
        public Label SelectLabelByCodeForInspectionTypeCode(string Code, string InspectionTypeCode = null)
        {
            var labels = Table.IndexQueryByKey(CodeIndex, Code).ToList();
            if (InspectionTypeCode != null)
            {
                return labels.FirstOrDefault(l => l.InspectionTypeCode == InspectionTypeCode);
            }

            return labels.OrderBy(l => string.IsNullOrEmpty(l.InspectionTypeCode) ? 0 : 1).FirstOrDefault();
        }
    }
}
