/*
 * A MonoBehaviour that only holds a public GameScript reference and does nothing else.
 */
using UnityEngine;

public class PurchaseScript : MonoBehaviour
{
    public GameScript gameScript;
}
