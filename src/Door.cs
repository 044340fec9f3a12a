/*
 * Shows a loading panel, then runs a callback after transationTime seconds, reachable through the
 * static mainLoading set in Start. The panel stays active after the callback, and next must be
 * non-null.
 */
using System;
using System.Collections;
using UnityEngine;
using RTLTMPro;
using Nakama;
using Nakama.Helpers;
using DG.Tweening;

public class Door : MonoBehaviour
{
    [SerializeField] private float transationTime = 1.5f;

    public static Door mainLoading;

    [SerializeField] private PanelScript loading = null;

    void Start()
    {
        mainLoading = this;
        loading.SetActive(false);
    }

    public void CloseDoor(Action next)
    {
        loading.SetActive(true);
        StartCoroutine(Close(next));
    }

    private IEnumerator Close(Action next)
    {
        yield return new WaitForSeconds(transationTime);
        next.Invoke();
    }
}
