/*
 * Empty MonoBehaviour: it declares no fields or methods, so adding it to an object changes
 * nothing.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour
{
}
