/*
 * Base for buff event parsers tied to a ProEventConfigLO. Init scans the config dictionary for the
 * first entry, in enumeration order, whose EventType matches the buff's, and stores that entry in
 * m_ProEventLo.
 */
using System.Collections.Generic;

public abstract class ProBuffEventParser : BuffEventParser
{
    protected Actor.ProEventConfigLO m_ProEventLo;

    public override void Init(Actor.BuffConfigLO lo)
    {
        base.Init(lo);
        // The search runs only while nothing is cached, so a later Init keeps the earlier match;
        // if nothing matches, the field stays null.
        if (m_ProEventLo == null)
        {
            using (var enumerator = Actor.ProEventConfigLO.Dictionary.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Value.EventType == m_Lo.EventType)
                    {
                        m_ProEventLo = enumerator.Current.Value;
                        break;
                    }
                }
            }
        }
    }
}
