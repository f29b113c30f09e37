/*
 * A drink offered at a kiosk, made of a title and a description. Values are set only through the
 * constructor or from within the class.
 */
using System.ComponentModel.DataAnnotations;


namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskDrink
    {
        public KioskDrink()
        {
        }

        public KioskDrink(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public string Title { get; private set; }

        public string Description { get; private set; }
    }
}
