/*
 * Declares a component with no fields or methods, adding nothing to MonoBehaviour.
 */
using UnityEngine;

public class SpawnPos : MonoBehaviour
{
}
