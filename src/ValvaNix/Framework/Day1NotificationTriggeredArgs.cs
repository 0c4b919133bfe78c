/*
 * Event argument with no fields; its type alone tells this event apart.
 */
using System;

namespace ValvaNix.Framework
{
    public class Day1NotificationTriggeredArgs : EventArgs
    {
        public Day1NotificationTriggeredArgs()
        {
        }
    }
}
