/*
 * Describes a report entry by name, ID, number and image, plus a detail row with two texts.
 */
namespace API.Models
{
    public class ReportModel
    {
        public ReportModel()
        {
        }
        /// <summary>
        /// Fills Name, No and Image but leaves ID null.
        /// </summary>
        public ReportModel(string name,string no,string image)
        {
            Name = name;
            No = no;
            Image = image;
        }
        public string Name { get; set; }
        public string ID { get; set; }
        public string No { get; set; }
        public string Image { get; set; }
    }

    public class ReportModelDetail
    {
        public string ID { get; set; }
        public string LText1 { get; set; }
        public string LText2 { get; set; }
    }
}
