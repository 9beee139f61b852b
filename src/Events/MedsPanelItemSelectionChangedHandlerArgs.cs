using System;
using torteNia.DAL.Types;

namespace MedsModule.events
{
    /// <summary>
    /// Carries the details of the entry selected in the meds panel to handlers.
    /// </summary>
    public class MedsPanelItemSelectionChangedHandlerArgs : EventArgs
    {
        public MedsPanelItemSelectionChangedHandlerArgs(SubstAndItemInfo item)
        {
            Item = item;
        }

        public SubstAndItemInfo Item { get; private set; }
    }

    public delegate void MedsPanelItemSelectionChangedHandler(object sender, MedsPanelItemSelectionChangedHandlerArgs args);
}
