/*
 * Event data carrying the PlayerIndex of whoever triggered a menu event, fixed when the event data
 * is constructed.
 */
using System;
using Microsoft.Xna.Framework;

namespace Centroid
{
    class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
