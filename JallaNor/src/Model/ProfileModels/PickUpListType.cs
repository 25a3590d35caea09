/*
 * A closed set of two list types. Each is a static instance holding a stored number and a display
 * label. FromValue finds an instance by its number, and ToString gives the label, so pickers bound
 * to List show the labels.
 */
using System.Collections.Generic;
using System.Linq;

namespace JallaNor.Model.ProfileModels
{
    public class PickUpListType
    {
        public static readonly PickUpListType AtOrders = new PickUpListType(1, "Zamówienia");
        public static readonly PickUpListType AtPositions = new PickUpListType(2, "Pozycje");

        /// <summary>
        /// Builds a new list on each read, so a caller changing the returned list does not change
        /// the set.
        /// </summary>
        public static List<PickUpListType> List => new List<PickUpListType> { AtOrders, AtPositions };

        private PickUpListType(int value, string valueToShow)
        {
            Value = value;
            ValueToShow = valueToShow;
        }

        public int Value { get; }

        public string ValueToShow { get; }

        /// <summary>
        /// Returns null for a number outside the set, for example 0 or 3.
        /// </summary>
        public static PickUpListType FromValue(int value) => List.FirstOrDefault(type => type.Value == value);

        public override string ToString() => ValueToShow;
    }
}
