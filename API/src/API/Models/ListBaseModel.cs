/*
 * Supplies a shared row layout for list displays, made of three left texts, three right texts with
 * a color string for each, and edit, select and delete flags.
 */
namespace API.Models
{ 
	/// <summary>
	/// ListBaseModel
	/// </summary>
	public class ListBaseModel
	{
        public string LText1 { get; set; }
        public string LText2 { get; set; }
        public string LText3 { get; set; }
        public string RText1 { get; set; }
        public string RText2 { get; set; }
        public string RText3 { get; set; }
        public string RText1Color { get; set; }
        public string RText2Color { get; set; }
        public string RText3Color { get; set; }
        public bool IsEditAble { get; set; }
        public bool IsSelectAble { get; set; }
        public bool IsDeleteAble { get; set; }
        /// <summary>
        /// The flags start true, unlike the false default of a bool. C# runs this constructor for
        /// every derived model, so subclasses start as editable, selectable and deletable rows
        /// unless a flag is cleared.
        /// </summary>
        public ListBaseModel()
		{
            IsEditAble = true;
            IsSelectAble = true;
            IsDeleteAble = true;
        }
	}
}
