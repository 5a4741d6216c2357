/*
 * Carries the title, subtitle, image, clickability flag and support type for one support item.
 */
namespace BraraNor.Model
{
    public class SupportModel
    {
        public string supportItemTitle { get; set; }
        public string supportItemSubTitle { get; set; }
        public string supportItemImage { get; set; }
        public bool isClickable { get; set; }
        public SupportType supportType {get; set;}

    }
}
