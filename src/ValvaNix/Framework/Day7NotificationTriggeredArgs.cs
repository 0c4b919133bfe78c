/*
 * Event argument with no fields; its type alone identifies this event.
 */
using System;

namespace ValvaNix.Framework
{
    public class Day7NotificationTriggeredArgs : EventArgs
    {
        public Day7NotificationTriggeredArgs()
        {
        }
    }
}
