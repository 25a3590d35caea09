/*
 * Wraps a raw location string and splits it on a separator given by the caller. The first piece
 * serves as the base location, and the last piece serves as extra information when there is more
 * than one piece.
 */
using System;
using System.Linq;

namespace JallaNor.Model
{
    public class BlLocation
    {
        public BlLocation(string location)
        {
            FullLocation = location;
        }

        public string FullLocation { get; }

        /// <summary>
        /// A null or empty separator returns the whole string as the only part; otherwise empty
        /// pieces are dropped, so "A||B" split on "|" gives two parts.
        /// </summary>
        public string[] LocationParts(string separator)
        {
            if (string.IsNullOrEmpty(separator))
            {
                return new[]
                {
                    FullLocation
                };
            }

            return FullLocation.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        public bool IsLocationParts(string separator)
        {
            return LocationParts(separator).Length > 1;
        }
        
        public string GetLocationBase(string separator)
        {
            var parts = LocationParts(separator);
            // Returns an empty string when splitting leaves no parts, for example a location made
            // only of separators.
            return parts.Length > 0 ? parts[0] : "";
        }
        
        public string GetLocationInformations(string separator)
        {
            if (!IsLocationParts(separator))
            {
                return "";
            }

            return LocationParts(separator).LastOrDefault();
        }
    }
}
