/*
 * Event arguments with no data; raising the event is the whole message.
 */
using System;

namespace RealBasketball.Network
{
    public class RestoreTransactionsButtonPressedArgs : EventArgs
    {
    }
}
