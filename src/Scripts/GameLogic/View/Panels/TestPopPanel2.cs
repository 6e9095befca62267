/*
 * An empty panel type that adds nothing to the base Panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TestPopPanel2 : Panel
{
    

}
