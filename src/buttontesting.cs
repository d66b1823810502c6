/*
 * Empty component: it declares no members and adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class buttontesting : MonoBehaviour
{
}
