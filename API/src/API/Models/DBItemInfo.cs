/*
 * Holds one named integer value grouped under GroupName, GroupType and GroupKey strings.
 */
namespace API.Models
{
    public class DBItemInfo
    {
        public string GroupName { get; set; }
        public string GroupType { get; set; }
        public string GroupKey { get; set; }
        public string Name { get; set; }
        public int Value { get; set; }
    }
}
