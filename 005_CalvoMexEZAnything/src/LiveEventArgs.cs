/*
 * Carries one text string that Connect forwards to live-view subscribers.
 */
using System;

namespace CalvoMex.EZAnything
{
    public class LiveEventArgs : EventArgs
    {
        public string Text;
        public LiveEventArgs(string _Text)
        {
            Text = _Text;

        }
    }
}
