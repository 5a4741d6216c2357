namespace BraraNor.Model
{
    /// <summary>
    /// A zone label downloaded with the configuration: the text shown for a label code, for one
    /// inspection type or, with no type code, for all.
    /// </summary>
    public class Label : Model
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
        public string InspectionTypeCode { get; set; }
    }
}
