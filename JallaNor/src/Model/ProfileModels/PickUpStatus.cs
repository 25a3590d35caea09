/*
 * A pair of statuses, the present one and the target one, each kept as an id and a text. The
 * present text can hold several parts joined by a separator.
 */
using System;

namespace JallaNor.Model.ProfileModels
{
    public class PickUpStatus
    {
        public string PresentId { get; set; }

        public string Present { get; set; }

        public string TargetId { get; set; }

        public string Target { get; set; }

        /// <summary>
        /// With a null or empty separator, the whole Present is the only part. Otherwise empty
        /// pieces are dropped, so "a;;b" split by ";" gives two parts.
        /// </summary>
        public string[] PresentParts(string separator)
        {
            if (string.IsNullOrEmpty(separator))
            {
                return new[] { Present };
            }

            return Present.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// True only when the split gives two or more parts, so a null or empty separator always
        /// gives false.
        /// </summary>
        public bool IsPresentParts(string separator)
        {
            return PresentParts(separator).Length > 1;
        }
    }
}
