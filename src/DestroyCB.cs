/*
 * Raises Callback from OnDestroy, if anything has subscribed to it.
 */
using System;
using UnityEngine;

public class DestroyCB : MonoBehaviour
{
    public event Action Callback;

    private void OnDestroy()
    {
        if(Callback != null) Callback();
    }
}
