/*
 * Event argument with no fields; only its type distinguishes this event.
 */
using System;

namespace ValvaNix.Framework
{
    public class Day3NotificationTriggeredArgs : EventArgs
    {
        public Day3NotificationTriggeredArgs()
        {
        }
    }
}
