/*
 * A SQLite row for a profile: its name, the API address and token, three separator strings and its
 * pick-up views.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace JallaNor.Model.ProfileModels
{
    public class Profile
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Name { get; set; }

        public string ApiLink { get; set; }

        public string ApiToken { get; set; }

        public string StatusSeparator { get; set; }

        public string LocationSeparator { get; set; }

        public string LocationInfoSeparator { get; set; }

        /// <summary>
        /// With CascadeOperation.All, the extension's WithChildren calls insert, read and delete
        /// the views together with the profile. The list starts empty, not null.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<PickUpView> PickUpViews { get; set; } = new List<PickUpView>();
    }
}
