/*
 * A closed set of two status types. Each is a static instance with a stored number and a display
 * label. FromValue finds an instance by its number, and ToString returns the label, so a picker
 * bound to List shows the labels.
 */
using System.Collections.Generic;
using System.Linq;

namespace JallaNor.Model.ProfileModels
{
    public class PickUpStatusType
    {
        public static readonly PickUpStatusType Standard = new PickUpStatusType(1, "Standardowy");
        public static readonly PickUpStatusType Grouped = new PickUpStatusType(2, "Grupowy");

        /// <summary>
        /// A new list on every read, so changing the returned list leaves the two instances and the
        /// set untouched.
        /// </summary>
        public static List<PickUpStatusType> List => new List<PickUpStatusType> { Standard, Grouped };

        private PickUpStatusType(int value, string valueToShow)
        {
            Value = value;
            ValueToShow = valueToShow;
        }

        public int Value { get; }

        public string ValueToShow { get; }

        /// <summary>
        /// Gives null for any number not in the set, such as the 0 stored for a null type.
        /// </summary>
        public static PickUpStatusType FromValue(int value) => List.FirstOrDefault(type => type.Value == value);

        public override string ToString() => ValueToShow;
    }
}
