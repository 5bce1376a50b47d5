/*
 * Describes a configurable filter as a header naming a document, function, store and model, with
 * paging and search switches, plus a list of control definitions that each repeat a DocumentID.
 */
using System.Collections.Generic;

namespace API.Models
{
    public class ConfigFilterModel
    {
        public ConfigFilterModel()
        {
            // The list starts empty rather than null so details can be added right after
            // construction. Assigning null through the setter later is still possible.
            ListDetail = new List<ConfigFilterDetailModel>();
        }
        public string DocumentID { get; set; }
        public string FunctionID { get; set; }
        public string FilterName { get; set; }
        public string StoreName { get; set; }
        public bool IsPaging { get; set; }
        public bool IsSearch { get; set; }
        public string ModelName { get; set; }
        public string FilterTitle { get; set; }
        public List<ConfigFilterDetailModel> ListDetail { get; set; }
    }
    //Chi tiết filter
    public class ConfigFilterDetailModel
    {
        public string DocumentID { get; set; }
        public string ControlName { get; set; }
        public string ControlType { get; set; }
        public bool IsReadOnly { get; set; }
        public string LabelName { get; set; }
        /// <summary>
        /// FiledName is spelled this way, so anything binding by property name has to use this
        /// exact spelling.
        /// </summary>
        public string FiledName { get; set; }
        public bool IsRequired { get; set; }
        public bool IsParam { get; set; }
        public string DefaultValueID { get; set; }
        public string DefaultValueName { get; set; }
        public string ParentControl { get; set; }
        public string API { get; set; }
        public string CBXName { get; set; }
        public string CBXTitle { get; set; }
        public int No { get; set; }
    }
}
