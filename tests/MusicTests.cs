using UnityEngine;
using Xunit;

/// <summary>
/// Music sets in the album picker and the shop, My BGM slots and the music collections, played
/// through the start's commands.
/// </summary>
public class MusicTests
{
    static bool Shown(string popup, string child)
    {
        return GameObject.Find(popup).transform.Find(child).gameObject.activeSelf;
    }

    static string FirstClip()
    {
        return Data_Manager.Instance.m_Sound_Manager.m_AudioList[0].clip.name;
    }

    [Fact]
    public void TheAlbumPickerPreviewsUnlocksSetBWithItsPiecesRefusesAPurchaseAndKeepsTheChoice()
    {
        using var game = new TestGame(save => save.SetExtraItem("MUSIC_02_PIECE", 5));
        string shown = game.Run("open beat_popup", "show");
        Assert.Contains("beat2(SetA_0), beat4(SetA_1)", shown);
        Assert.DoesNotContain("MainBGM", shown);
        Assert.Contains("counter: 5/5", shown);
        Assert.Contains("m_ButtenSelect_Label: Playing", shown);

        shown = game.Run("call BeatSelectScrollManager.JumpToIndex 3", "click beat_popup/purchase", "show");
        Assert.Contains("beat2(SetD_0)", shown);
        Assert.Contains("purchase of MUSIC_4 refused, unpaid", shown);
        Assert.True(Shown("beat_popup", "purchase"));
        Assert.False(Shown("beat_popup", "select"));

        shown = game.Run("call BeatSelectScrollManager.JumpToIndex 1", "show");
        Assert.Contains("beat2(SetB_0)", shown);
        Assert.True(Shown("beat_popup", "get"));
        Assert.False(Shown("beat_popup", "select"));
        shown = game.Run("click beat_popup/get", "show");
        Assert.True(PlayerData.instance.CheckMusicItem("ALBUM_2"));
        Assert.Contains("m_ButtenSelect_Label: Select", shown);

        shown = game.Run("click beat_popup/select", "show");
        Assert.DoesNotContain("beat_popup", shown);
        Assert.Contains("m_MainBGM(MainBGM)", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("SELECTED_BEAT", 0));

        game.Restart();
        Assert.Equal("SetB_0", FirstClip());
        shown = game.Run("call MainSceneScript.OnSelectClassicMode 1", "show");
        Assert.Contains("albumTitle: Set B: Jungle Drums", shown);
        Assert.Contains("beat2(SetB_0)", shown);
    }

    [Fact]
    public void TheMusicShopPreviewsARowAndSelectsAnOwnedSetThatOutlivesARestart()
    {
        using var game = new TestGame(save => { save.AddMusicItem("ALBUM_3"); save.AddMusicItem("ALBUM_7"); });
        string shown = game.Run("open music_shop", "click music7/music_image", "show");
        Assert.Contains("m_AlbumTitle: Set H: Rainy Day", shown);
        Assert.Contains("beat2(SetH_0)", shown);
        Assert.True(Shown("music_shop", "purchase"));

        shown = game.Run("click music2/music_image", "click music_shop/select", "show");
        Assert.DoesNotContain("music_shop", shown);
        Assert.Contains("m_MainBGM(MainBGM)", shown);
        Assert.Equal(2, PlayerPrefs.GetInt("SELECTED_BEAT", 0));

        game.Restart();
        Assert.Equal("SetC_0", FirstClip());
        Assert.Contains("beat2(SetC_0)", game.Run("open music_shop", "show"));

        // Opening on a set six rows down scrolls its row into the view.
        game.Run("click music6/music_image", "click music_shop/select", "open music_shop");
        var shop = GameObject.Find("music_shop").GetComponent<UIMusicShop>();
        float rowTop = -shop.musicShopList[6].background.transform.parent.localPosition.y - shop.scroll.content.anchoredPosition.y;
        Assert.InRange(rowTop, 0f, 800f - 159f);
    }

    [Fact]
    public void AMyBgmSlotReplacesTheMainMusicUntilItIsStopped()
    {
        using var game = new TestGame(save => save.slots[1] = new MyBGMSlotData
        {
            musicSet = 2,
            bgmData = new[] { 1, 1, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 }
        });
        string shown = game.Run("open mybgm_popup", "click slot0/play", "show");
        Assert.Contains("sounds: m_MainBGM(MainBGM)\n", shown);
        Assert.DoesNotContain("Error", shown);

        shown = game.Run("click slot1/play", "show");
        Assert.Contains("sounds: beat2(SetC_0), beat4(SetC_1), beat16(SetC_3)\n", shown);
        Assert.False(Shown("slot1", "play"));

        game.Restart();
        Assert.Equal(1, PlayerData.instance.selectedBgm);
        Assert.Contains("sounds: beat2(SetC_0), beat4(SetC_1), beat16(SetC_3)\n", game.Run("show"));

        shown = game.Run("open mybgm_popup", "click slot1/stop", "show");
        Assert.Contains("sounds: m_MainBGM(MainBGM)\n", shown);
        Assert.Equal(-1, PlayerData.instance.selectedBgm);
    }

    [Fact]
    public void TheBeatTimerStartsEachLoopAtZeroAfterThePickerClosedDuringPlay()
    {
        using var game = new TestGame();
        game.Run("click get", "call MainSceneScript.OnSelectClassicMode 1", "wait 3", "open beat_popup", "click beat_popup/close");
        var sound = Data_Manager.Instance.m_Sound_Manager;
        float played = sound.m_MuteSoundForTimer.time;
        for (int i = 0; i < 600 && sound.m_MuteSoundForTimer.time >= played; i++)
        {
            played = sound.m_MuteSoundForTimer.time;
            EngineLoop.Step();
        }
        Assert.True(sound.m_MuteSoundForTimer.time < played);
        // The loop restarted after this frame's Update; the next frame draws its start.
        EngineLoop.Step();
        Assert.InRange(sound.m_SoundTimer.m_Fill.fillAmount, 0f, 0.01f);

        // Restarting the check stops the picker's loop, so only the new one restarts the sources.
        game.Run("wait 3", "call Sound_Manager.RestartSoundCheck", "wait 4");
        Assert.True(sound.m_MuteSoundForTimer.time > 5);
    }

    [Fact]
    public void ACollectionPreviewPlaysItsPatternAndCloseRestoresTheMusic()
    {
        using var game = new TestGame(save => save.slots[0] = new MyBGMSlotData
        {
            musicSet = 3,
            bgmData = new[] { 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0 }
        });
        string shown = game.Run("open collection_preview", "click collection_preview/preview", "show");
        Assert.Contains("title: Set A: Morning Farm\\nSet A collection: boards that play the farm beat", shown);
        Assert.Contains("sounds: beat2(SetA_0), beat4(SetA_1), beat8(SetA_2)\n", shown);
        shown = game.Run("click collection_preview/close", "show");
        Assert.DoesNotContain("collection_preview", shown);
        Assert.Contains("sounds: m_MainBGM(MainBGM)\n", shown);

        PlayerData.instance.selectedBgm = 0;
        game.Run("open collection_preview", "click collection_preview/preview", "key escape");
        Assert.Contains("sounds: beat32(SetD_4)\n", game.Run("show"));
    }

    [Fact]
    public void AClassicBoardOfTwoFourAndEightClearsTheFirstCollection()
    {
        using var game = new TestGame();
        game.Run("click get", "call MainSceneScript.OnSelectClassicMode 1");
        for (int i = 0; i < 40 && !PlayerData.instance.CheckCollectionStatus(1, "C1_1"); i++)
            game.Run(i % 2 == 0 ? "swipe left" : "swipe down");
        Assert.Equal("Set A collection: boards that play the farm beat", Data_Manager.Instance.m_CollectionGetPopup.txtDescription.text);
        // SetItem filled the popup and opened it; it has played through and hidden itself again.
        Assert.False(Data_Manager.Instance.m_CollectionGetPopup.gameObject.activeSelf);

        game.Restart();
        Assert.True(PlayerData.instance.CheckCollectionStatus(1, "C1_1"));
        Assert.False(PlayerData.instance.CheckCollectionStatus(1, "C1_2"));
    }
}
