/*
 * Stores serialized dialog objects, a last-dialog reference and a timer starting at 30.
 */
using UnityEngine;

public class Boss : MonoEnhanced
{
    [SerializeField] private GameObject[] Dialogs;

    private GameObject LastDialog;
    private float Timer = 30;
}
