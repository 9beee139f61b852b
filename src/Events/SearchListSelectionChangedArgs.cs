using System;
using torteNia.DAL.Types;

namespace MedsModule.events
{
    /// <summary>
    /// The selected list entry and the index type it came from; Type may be null.
    /// </summary>
    public class SearchListSelectionChangedArgs : EventArgs
    {
        public SearchListSelectionChangedArgs(MedsListItem item, MedsListType? type)
        {
            Item = item;
            Type = type;
        }

        public MedsListItem Item { get; private set; }

        public MedsListType? Type { get; private set; }
    }

    public delegate void SearchListSelectionChangedHandler(object sender, SearchListSelectionChangedArgs args);
}
