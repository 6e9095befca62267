/*
 * Wall building skin that takes its sprite from the wall tile at its iso position. Once a position
 * has been given, it refreshes that sprite on every state update.
 */
using UnityEngine;

public class WallSkin : BuildSkin
{
    private bool m_IsCouldSelfUpdateRule = false;
    private Vector2Int m_IsoPosition;
    protected override void UpdateState()
    {
        base.UpdateState();
        if (m_IsCouldSelfUpdateRule)
        {
            this.UpdateRuleTile(m_IsoPosition);
        }
    }

    public override void UpdateRuleTile(Vector2Int isoPosition)
    {
        // Until the first call sets this flag, UpdateState skips the refresh because no position
        // has been stored yet.
        m_IsCouldSelfUpdateRule = true;
        m_IsoPosition = isoPosition;
        if (m_Render != null)
        {
            m_Render.sprite = Model<BuildModel, BuildModelEventType>.Instance.GetWallTileSprite(m_IsoPosition);
        }
    }
    public override DirectionType Direction { get => m_DirectionType; set => m_DirectionType = value; }
}
