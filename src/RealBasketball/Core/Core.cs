/*
 * Shared core types: a generic observer pair, where an observable offers Attach, Detach and Notify
 * and an observer receives the sender with the event data, plus enumerations for purchasable
 * items, store products, currencies and item unlock requirements.
 */
using System;

namespace RealBasketball.Core
{
    /// <summary>
    /// These names shadow System.IObserver and System.IObservable inside this namespace, but code
    /// that imports both namespaces must qualify them to avoid ambiguity.
    /// </summary>
    public interface IObserver<T> where T : EventArgs
    {
        void OnNotified(object sender, T eventArgs);
    }
    public interface IObservable<T> where T : EventArgs
    {
        void Attach(IObserver<T> observer);
        void Detach(IObserver<T> observer);
        void Notify(T eventArgs);
    }
    public enum PurchasableItemType
    {
        Arena,
        Ball,
        Jersey,
        PlayerModel
    }
    public enum IAPProductType
    {
        MP,
        Ticket,
        Ball,
        Jersey,
        Arena,
        GameMode,
        Bundle,
        Offer,
        NoAds,
    }
    /// <summary>
    /// Unlike IAPProductType, this starts at None = 0, so an unset field defaults to None.
    /// </summary>
    public enum ProductType
    {
        /// <summary>0 None</summary>
        None,
        /// <summary>1 Chip</summary>
        Chip,
        /// <summary>2 Ticket</summary>
        Ticket,
        /// <summary>3 Bundle</summary>
        Bundle,
        /// <summary>4 Ball</summary>
        Ball,
        /// <summary>5 Jersey</summary>
        Jersey,
        /// <summary>6 GameMode</summary>
        GameMode,
        /// <summary>7 Arena</summary>
        Arena
    }
    public enum CurrencyType
    {
        MP,
        Ticket,
    }
    public enum ItemRequirementType
    {
        Trophy,
        VIP
    }
}
