/*
 * Persisted guide progress: finished story ids and finished other-guide names.
 */
using System.Collections.Generic;

public class GuideModelVo
{
    public List<int> FinishedStoryStore;
    public List<string> FinishedOtherGuideStore;
}
