/*
 * An empty MonoBehaviour with no state; PurchaseScript keeps a reference to one.
 */
using UnityEngine;

public class GameScript : MonoBehaviour
{
}
