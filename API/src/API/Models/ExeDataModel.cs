/*
 * Carries a model name, a store name, and parameter names and values held in two separate arrays.
 */
namespace API.Models
{
    public class ExeDataModel
    {
        public string ModelName { get; set; }
        public string StoreName { get; set; }
        public string[] arrParamName { get; set; }
        public object[] arrParamValue { get; set; }
    }
}
