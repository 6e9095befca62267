/*
 * Lets a caller look up a GameObject by name from an implementer.
 */
using UnityEngine;

public interface IGuideElm
{
    GameObject GetElm(string name);
}
