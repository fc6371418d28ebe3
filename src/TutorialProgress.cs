/*
 * Empty Start and Update, so this component does nothing at runtime.
 */
using UnityEngine;
using TMPro;

public class TutorialProgress : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
