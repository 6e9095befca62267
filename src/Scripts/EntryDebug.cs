/*
 * Declares an empty MonoBehaviour that has no fields or methods.
 */
using DG.Tweening;
using Map;
using UnityEngine;
public class EntryDebug : MonoBehaviour
{
}
