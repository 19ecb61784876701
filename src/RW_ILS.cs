/*
 * A MonoBehaviour per ILS that keeps itself in the static AllILSs registry, which RW_Airport
 * searches by ILS_ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RW_ILS : MonoBehaviour
{
    public static List<RW_ILS> AllILSs = new List<RW_ILS>();
    public bool IsRunwayBusy { get; set; }

    public int runwayIndex = 0;
    public int runwayOrder = 0;
    public string runwayIdent = string.Empty;
    public string ILS_ID = string.Empty;

    /// <summary>
    /// Any entry with the same ILS_ID is replaced, so the registry holds one object per ID and
    /// re-enabling does not duplicate; disabling alone does not remove it.
    /// </summary>
    private void OnEnable()
    {
        AllILSs.RemoveAll((a) => { return a.ILS_ID == this.ILS_ID; });
        AllILSs.Add(this);
    }

    private void OnDestroy()
    {
        if (AllILSs.Contains(this))
        {
            AllILSs.Remove(this);
        }
    }
}
