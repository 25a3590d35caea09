/*
 * A SQLite row for one pick-up view, tied to its profile through ProfileId. The status and list
 * types are stored as plain numbers and exposed as typed wrappers. Status is kept as serialized
 * text in StatusBlobbed, and InsideStatuses lives only in memory.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace JallaNor.Model.ProfileModels
{
    public class PickUpView
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [ForeignKey(typeof(Profile))]
        public int ProfileId { get; set; }

        [ManyToOne]
        public Profile Profile { get; set; }

        public string Name { get; set; }

        public int StatusTypeValue { get; set; }

        [Ignore]
        public PickUpStatusType StatusType
        {
            get => PickUpStatusType.FromValue(StatusTypeValue);
            // A null type stores 0, which FromValue maps back to null.
            set => StatusTypeValue = value?.Value ?? 0;
        }

        public int ListTypeValue { get; set; }

        [Ignore]
        public PickUpListType ListType
        {
            get => PickUpListType.FromValue(ListTypeValue);
            // As with StatusType, null is stored as 0 and read back as null.
            set => ListTypeValue = value?.Value ?? 0;
        }

        /// <summary>
        /// SQLite-Net Extensions writes Status as text into StatusBlobbed and reads it back only
        /// through its WithChildren calls. Plain SQLite calls leave Status unset.
        /// </summary>
        [TextBlob(nameof(StatusBlobbed))]
        public PickUpStatus Status { get; set; }

        public string StatusBlobbed { get; set; }

        /// <summary>
        /// Ignored by SQLite, so it is never stored. After a load it is null until code sets it.
        /// </summary>
        [Ignore]
        public List<PickUpStatus> InsideStatuses { get; set; }
    }
}
