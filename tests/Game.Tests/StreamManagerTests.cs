/*
 * Encodes three value objects into byte strings with StreamManager and decodes them again, then
 * checks each field. The fields checked include dictionary entries, lists, colours and floats. A
 * field that was never assigned must come back in its unset form.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StreamManagerTests
{
    [Fact]
    public void SavedDataReadsBackFieldForField()
    {
        var skin = new ResidentSkinVo { Id = 5, Name = "Ann", SkinColor = new Color(0.5f, 0.25f, 1f), IsMelee = true };
        skin.Skins[SkinType.Hair] = 3;
        var buffs = new PlayerBuffModelVo();
        buffs.BuffStore[2] = new PlayerBuffVo { Id = 2, StartTime = 1.5f, EndTime = 9f };
        var guide = new GuideModelVo { FinishedStoryStore = new List<int> { 4, 8 }, FinishedOtherGuideStore = new List<string> { "a" } };

        // GetVoFromByteStr takes no type argument, yet the cast to ResidentSkinVo must succeed, so
        // the encoded string itself has to carry the concrete type.
        var skinBack = (ResidentSkinVo)StreamManager.Instance.GetVoFromByteStr(StreamManager.Instance.GetByteStr(skin));
        var buffsBack = (PlayerBuffModelVo)StreamManager.Instance.GetVoFromByteStr(StreamManager.Instance.GetByteStr(buffs));
        var guideBack = (GuideModelVo)StreamManager.Instance.GetVoFromByteStr(StreamManager.Instance.GetByteStr(guide));

        Assert.Equal(5, skinBack.Id);
        Assert.Equal("Ann", skinBack.Name);
        // PrefabName was never assigned, so decoding must keep it null rather than filling in a
        // value.
        Assert.Null(skinBack.PrefabName);
        Assert.Equal(skin.SkinColor, skinBack.SkinColor);
        Assert.True(skinBack.IsMelee);
        Assert.Equal(3, skinBack.Skins[SkinType.Hair]);
        // OverlySkins was never touched. Assert.Empty fails on null, so it must decode as an empty
        // collection.
        Assert.Empty(skinBack.OverlySkins);
        Assert.Equal(9f, buffsBack.BuffStore[2].EndTime);
        Assert.Equal(1.5f, buffsBack.BuffStore[2].StartTime);
        Assert.Equal(new[] { 4, 8 }, guideBack.FinishedStoryStore);
        Assert.Equal(new[] { "a" }, guideBack.FinishedOtherGuideStore);
    }
}
