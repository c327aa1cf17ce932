/*
 * Implements AppStateClient by rejecting every operation: loading and updating state both throw
 * NotImplementedException carrying the message supplied at construction.
 */
namespace GooglePlayGames.Native
{
    using System;
    using GooglePlayGames.BasicApi;
    using OurUtils;

    internal class UnsupportedAppStateClient : AppStateClient
    {
        private readonly string mMessage;

        internal UnsupportedAppStateClient(string message)
        {
            mMessage = Misc.CheckNotNull(message);
        }

        /// <summary>
        /// The listener is never called; the exception reaches the caller instead.
        /// </summary>
        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            throw new NotImplementedException(mMessage);
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            throw new NotImplementedException(mMessage);
        }
    }
}
