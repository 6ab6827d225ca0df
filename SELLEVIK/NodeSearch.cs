/*
 * Pairs a node ID with a score, either an integer F or a float Fv. CompareTo and SortOnFvalue both
 * order by F ascending and never look at Fv.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NodeSearch : IComparable<NodeSearch>
{
    private int id;
    public int F;
    public float Fv;
    public NodeSearch(int i, int f)
    {
        this.id = i;
        this.F = f;
    }
    /// <summary>
    /// This constructor leaves F at 0, so entries built with it compare as equal.
    /// </summary>
    public NodeSearch(int i,float f)
    {
        this.id = i;
        this.Fv=f;
    }
    public int ID
    {
        get { return this.id; }
        private set { this.id = value; }
    }
    public int CompareTo(NodeSearch b)
    {
        return F.CompareTo(b.F);
    }
    
}
public class SortOnFvalue:IComparer<NodeSearch>    {
    public int Compare(NodeSearch a,NodeSearch b)
    {
        if (a.F > b.F)
            return 1;
        else if (a.F < b.F)
            return -1;

        return 0;
    }
 }
