/*
 * An empty panel type that adds nothing to the base Panel.
 */
using DG.Tweening;
using Player;
using UnityEngine;
using UnityEngine.UI;


public class TestMenuPanel : Panel
{

}
