namespace API.Models
{
    /// <summary>
    /// One function the user may open; FunctionKey matches a menu item's key.
    /// </summary>
    public class UserRight
    {
        public string FunctionKey { get; set; }
    }
}
