/*
 * Event arguments that carry one GameFeatures value to observers.
 */
using System;

namespace RealBasketball.Core
{
    public class GameFeaturesUpdatedArgs : EventArgs
    {
        public GameFeatures Features;
    }
}
