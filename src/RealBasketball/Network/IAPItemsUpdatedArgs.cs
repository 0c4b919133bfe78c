/*
 * Event arguments that carry the list of in-app purchase products.
 */
using System;
using System.Collections.Generic;
using RealBasketball.Core;

namespace RealBasketball.Network
{
    public class IAPItemsUpdatedArgs : EventArgs
    {
        public List<IAPProduct> IAPItems;
    }
}
