/*
 * Lays out copies of a hidden template tile over a square of isometric cells around the origin,
 * skipping the centre cell.
 */
using UnityEngine;

public class BuildAreaRender : MonoBehaviour
{
    private int m_Size;
    public int Size => m_Size;
    public GameObject OriginalGo;

    public void Awake()
    {
        OriginalGo.gameObject.SetActive(false);
    }

    public void Fill(int size)
    {
        // An unchanged size keeps the existing tiles. The size starts at zero, so Fill(0) on a
        // fresh object does nothing.
        if (m_Size.Equals(size))
        {
            return;
        }

        // Runs backwards because destroying a child shifts the indices of the children after it.
        for (var i = transform.childCount - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i).gameObject;
            if (child != OriginalGo)
            {
                DestroyImmediate(child);
            }
        }

        m_Size = size;

        var max = new RectInt(-size, -size, size + 1, size + 1);

        // x and y run from -size to size, since width is size + 1; size 1 gives a 3 by 3 block,
        // which is 8 tiles once the centre is skipped.
        for (var x = max.xMin; x < max.width; x++)
        {
            for (var y = max.yMin; y < max.height; y++)
            {
                if (x.Equals(0) && y.Equals(0))
                {
                    continue;
                }

                var go = Instantiate(OriginalGo);
                go.SetActive(true);
                go.transform.SetParent(transform);
                go.transform.position = IsometricUtils.GetWorldPosition(x, y, false);
            }
        }
    }
}
