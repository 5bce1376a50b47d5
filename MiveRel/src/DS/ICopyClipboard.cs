/*
 * Declares one operation that hands a string to an implementing class to copy.
 */
namespace MiveRel.DS
{
    public interface ICopyClipboard
    {
        void Copy(string text);
    }
}
