/*
 * Empty component: it declares no members and adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShowCredits : MonoBehaviour
{
}
