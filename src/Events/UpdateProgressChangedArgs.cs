using System;

namespace torteNia.Events
{
    /// <summary>
    /// An update's progress: "max"/n, "current"/n, "title"/text, or a message and its detail.
    /// </summary>
    public class UpdateProgressChangedArgs : EventArgs
    {
        public UpdateProgressChangedArgs(string[] args)
        {
            // The array is kept as given, not copied, so later changes by the sender show through.
            Args = args;
        }

        public string[] Args { get; private set; }
    }

    public delegate void UpdateProgressChangedHandler(object sender, UpdateProgressChangedArgs args);
}
