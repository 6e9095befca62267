/*
 * Holds a tip's title and its lines of detail text.
 */
using System.Collections.Generic;
using UnityEngine;


public class ElmTipInfo
{
    public string Title;
    public List<string> Details;
}
