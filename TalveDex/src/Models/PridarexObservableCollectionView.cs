using System;
using System.Linq;
using MvvmHelpers;

namespace TalveDex.Models
{
    public class PridarexObservableCollectionView<T> : ObservableRangeCollection<T>
    {
        /// <summary>
        /// Puts the new item in the place of the first one that matches, so only that row of the
        /// list is rebuilt.
        /// </summary>
        public void NotifyItem(Func<T, bool> match, T newItem)
        {
            var item = this.FirstOrDefault(match);
            if (item == null)
            {
                return;
            }

            this[IndexOf(item)] = newItem;
        }
    }
}
