/*
 * Result of a control's Validate: IsError false with Message null means the field passed.
 */
namespace MiveRel.FilterControls
{
    public class ValidateData
    {
        public string Message { get; set; }

        public bool IsError { get; set; }
    }
}
