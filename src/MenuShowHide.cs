using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows or hides a menu page by turning its renderers and colliders off and back on; the page
/// object stays active, so FindObjectsOfType still finds it. A page that is not shown by the end of
/// its first frame hides itself.
/// </summary>
public class MenuShowHide : MonoBehaviour
{
    /// <summary>
    /// Seconds a Show or Hide takes before it calls back; a switch (hide, then show) ends within
    /// MenuManager's 0.75 s input lock.
    /// </summary>
    public float animationTime = 0.25f;

    private bool shown = false;
    private bool hidden = false;
    private bool settled = false;

    /// <summary>
    /// What this page turned off, and only that, is turned on again; dots, markers and other parts
    /// that the page's own scripts keep off stay off.
    /// </summary>
    private List<Renderer> hiddenRenderers = new List<Renderer>();
    private List<Collider> hiddenColliders = new List<Collider>();

    void LateUpdate()
    {
        // The first frame's Awakes and Starts have set up the page by now; MenuManager.Start has
        // shown the start page before this.
        if (!settled)
        {
            settled = true;
            hidden = !shown;
        }
        // While hidden, anything the page's scripts turn on is turned off again.
        if (hidden)
        {
            HideParts();
        }
    }

    public void Show(Action done = null)
    {
        shown = true;
        hidden = false;
        settled = true;
        foreach (Renderer r in hiddenRenderers)
        {
            if (r != null)
            {
                r.enabled = true;
            }
        }
        foreach (Collider c in hiddenColliders)
        {
            if (c != null)
            {
                c.enabled = true;
            }
        }
        hiddenRenderers.Clear();
        hiddenColliders.Clear();
        StartCoroutine(Finish(done));
    }

    public void Hide(Action done = null)
    {
        shown = false;
        StartCoroutine(Finish(delegate()
        {
            // A Show that came while this Hide waited wins.
            if (!shown)
            {
                hidden = true;
                settled = true;
                HideParts();
            }
            if (done != null)
            {
                done();
            }
        }));
    }

    IEnumerator Finish(Action done)
    {
        yield return new WaitForSeconds(animationTime);
        if (done != null)
        {
            done();
        }
    }

    private void HideParts()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            if (r.enabled)
            {
                r.enabled = false;
                hiddenRenderers.Add(r);
            }
        }
        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            if (c.enabled)
            {
                c.enabled = false;
                hiddenColliders.Add(c);
            }
        }
    }
}
