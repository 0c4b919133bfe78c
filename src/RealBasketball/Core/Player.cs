/*
 * Holds one player's profile in Unity-serializable private fields: id, name, rank, two currency
 * balances, trophy ids and linked social accounts, plus the equipped loadout. EquipItem puts an
 * item into its loadout slot, stores the number after the item's id prefix in UserPrefs and
 * Setting, and then posts an equip call to the backend without waiting for an answer. CanBuy
 * checks an item's requirements against the trophy count. UnlockTrophy posts to the backend, and
 * its success handler credits BackendServices.Instance.Player, which need not be the instance that
 * sent the request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RealBasketball.Network;

namespace RealBasketball.Core
{
    /// <summary>
    /// Read-only after construction; SerializeField lets Unity serialize the private fields while
    /// the properties expose only getters.
    /// </summary>
    [Serializable]
    public class LinkedAccountInfo
    {
        [SerializeField]
        string _socialId;
        [SerializeField]
        string _name;
        [SerializeField]
        string _platform;

        public LinkedAccountInfo(string socialId, string name, string platform)
        {
            _socialId = socialId;
            _name = name;
            _platform = platform;
        }


        public string SocialId { get { return _socialId; } }
        public string Name { get { return _name; } }
        public string Platform { get { return _platform; } }

    }

    [Serializable]
    public class Player
    {
        /// <summary>
        /// Relative endpoint path that SendEquipItemRequest posts to.
        /// </summary>
        public static readonly string API_EQUIP_ITEM = "equip/item";

        [SerializeField]
        string _id;
        [SerializeField]
        string _name;
        [SerializeField]
        int _rank;
        [SerializeField]
        long _softCurrencyAmount;
        [SerializeField]
        long _hardCurrencyAmount;
        /// <summary>
        /// The constructor keeps the caller's list by reference, and Trophies returns that same
        /// list, so adding through the getter changes this player; OnUnlockTrophySucceed relies on
        /// this.
        /// </summary>
        [SerializeField]
        List<string> _trophies;
        [SerializeField]
        List<LinkedAccountInfo> _linkedAccounts;

        public Player(string id, string name, int rank, long softCurrencyAmount, long hardCurrencyAmount, List<string> trophies, List<LinkedAccountInfo> linkedAccounts)
        {
            _id = id;
            _name = name;
            _rank = rank;
            _softCurrencyAmount = softCurrencyAmount;
            _hardCurrencyAmount = hardCurrencyAmount;
            _trophies = trophies;
            _linkedAccounts = linkedAccounts;
        }

        public string Id { get { return _id; } }
        public string Name { get { return _name; } }
        public int Rank { get { return _rank; } }
        public long SoftCurrencyAmount { get { return _softCurrencyAmount; } set { _softCurrencyAmount = value; } }
        public long HardCurrencyAmount { get { return _hardCurrencyAmount; } set { _hardCurrencyAmount = value; } }
        public List<string> Trophies { get { return _trophies; } }
        public List<LinkedAccountInfo> LinkedAccounts { get { return _linkedAccounts; } }
        /// <summary>
        /// Unlike the fields above, this has no SerializeField. LoginController assigns it after
        /// login, and it must be set before EquipItem, which writes into it.
        /// </summary>
        public Loadout Loadout { get; set; }

        /// <summary>
        /// Example: Id "ball_12" becomes "12", then 12, which is stored under the "Ball" pref and
        /// in Setting.currentBall. A type outside the four cases changes nothing locally but is
        /// still sent to the backend.
        /// </summary>
        public void EquipItem(PurchasableItem item)
        {
            switch (item.Type)
            {
                case PurchasableItemType.Arena:
                    Loadout.Arena = item;
                    // Replace strips every occurrence of the text, not just a leading one.
                    // int.Parse throws on anything left that is not a number, and that throw
                    // happens before the request is sent.
                    int idArena = int.Parse(item.Id.Replace("arena_", string.Empty));
                    UserPrefs.SetInt("Arena", idArena);
                    Setting.currentArena = idArena;
                    break;
                case PurchasableItemType.Ball:
                    Loadout.Ball = item;
                    int idBall = int.Parse(item.Id.Replace("ball_", string.Empty));
                    UserPrefs.SetInt("Ball", idBall);
                    Setting.currentBall = idBall;
                    break;
                case PurchasableItemType.Jersey:
                    Loadout.Jersey = item;
                    int idJersey = int.Parse(item.Id.Replace("forma_", string.Empty));
                    UserPrefs.SetInt("Forma", idJersey);
                    Setting.currentForma = idJersey;
                    break;
                case PurchasableItemType.PlayerModel:
                    Loadout.PlayerModel = item;
                    int idPlayerModel = int.Parse(item.Id.Replace("player_", string.Empty));
                    UserPrefs.SetInt("Player", idPlayerModel);
                    Setting.currentPlayer = idPlayerModel;
                    break;
            }

            // Runs for every item type, whether or not a case above matched.
            SendEquipItemRequest(item.Id, item.Type);
        }

        /// <summary>
        /// Returns true when Requirements is null or empty; otherwise every requirement must pass.
        /// For VIP with Value 3, a player with 2 trophies fails and one with 3 passes. Any other
        /// requirement type logs an error and refuses the purchase.
        /// </summary>
        public bool CanBuy(PurchasableItem item)
        {
            if (item.Requirements == null)
                return true;
            
            foreach (var requirement in item.Requirements)
            {
                switch (requirement.RequirementType)
                {
                    case ItemRequirementType.VIP:
                        {
                            if (Trophies.Count < requirement.Value)
                                return false;
                        }
                        break;
                    default:
                        Debug.LogError("Requirement Type Not Handled: " + requirement.RequirementType);
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only sends the request with the current access token; trophy and currency changes happen
        /// in OnUnlockTrophySucceed once the backend answers.
        /// </summary>
        public void UnlockTrophy(string id, long value)
        {
            UnlockTrophyRequest request = new UnlockTrophyRequest {Id = id, Value = value};
            WebConnection.Instance.PostRequest<UnlockTrophyRequest,UnlockTrophyResponse>(PlayerController.API_UNLOCK_TROPHY, request, OnUnlockTrophySucceed, OnUnlockTrophyFailed, BackendServices.Instance.AccessToken);
        }

        /// <summary>
        /// Adds the returned trophy id and adds the response Value to the soft currency balance of
        /// the global player object.
        /// </summary>
        private void OnUnlockTrophySucceed(UnlockTrophyResponse response)
        {
            BackendServices.Instance.Player.Trophies.Add(response.Id);
            BackendServices.Instance.Player.SoftCurrencyAmount += response.Value;
        }

        private void OnUnlockTrophyFailed()
        {
            Debug.LogError("Unlock Trophy Failed.");
        }

        /// <summary>
        /// The callbacks are null, so the backend's answer and any failure are ignored; the request
        /// type also serves as the response type.
        /// </summary>
        void SendEquipItemRequest(string itemId, PurchasableItemType itemType)
        {
            EquipItemRequest request = new EquipItemRequest
            {
                ItemId = itemId,
                ItemType = itemType
            };

            WebConnection.Instance.PostRequest<EquipItemRequest, EquipItemRequest>(Player.API_EQUIP_ITEM, request, null, null, BackendServices.Instance.AccessToken);
        }
    }
}
