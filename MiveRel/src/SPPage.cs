/*
 * Sets a fixed page title and a Heading string field at construction.
 */
using MiveRel.Commons;
using Xamarin.Forms;

namespace MiveRel
{
    public class SPPage: ContentPage
    {
        public string Heading;

        public SPPage()
        {
            Title = "Third Page";
            Heading = "This is the third page";
        }
    }
}
