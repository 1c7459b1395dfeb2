using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;

public class SmallPartsTests
{
    [Fact]
    public void SwitchToRectTransformGivesThePlaceOfOneRectInAnother()
    {
        var parent = new GameObject("parent", typeof(RectTransform)).transform;
        parent.position = new Vector3(50, 50, 0);
        var from = new GameObject("from", typeof(RectTransform)).GetComponent<RectTransform>();
        from.position = new Vector3(100, 200, 0);
        from.sizeDelta = new Vector2(100, 100);
        var to = new GameObject("to", typeof(RectTransform)).GetComponent<RectTransform>();
        to.SetParent(parent, false);
        to.anchoredPosition = new Vector2(250, 450);
        to.sizeDelta = new Vector2(200, 200);

        // Returns the anchoredPosition under to's parent that puts to at from's world position:
        // (100,200) − (50,50) = (50,150).
        to.anchoredPosition = from.switchToRectTransform(to);

        Assert.Equal(new Vector2(50, 150), to.anchoredPosition);
        Assert.Equal(from.position, to.position);
    }

    [Fact]
    public void PartsPlaceSortAndLookUpAsTheSceneUsesThem()
    {
        // Clears objects left by earlier tests, so tag and name lookups find only these.
        UnityEngine.EngineLoop.Unload();
        var title = new GameObject("title");
        title.tag = "Title";
        title.transform.position = new Vector3(10, 20, 0);
        var target = new GameObject("target");
        target.transform.position = new Vector3(100, 100, 0);

        var byTag = new GameObject("byTag");
        // Kept inactive until the tagged title exists. On activation it is expected at the title
        // plus offset: (10,20) + (1,2).
        byTag.SetActive(false);
        var tagged = byTag.AddComponent<PositionToObject>();
        tagged.TAG = "Title";
        tagged.offset = new Vector2(1, 2);
        var byObject = new GameObject("byObject").AddComponent<PositionToObject>();
        byObject.OBJ = target.transform;
        var sorted = new GameObject("sorted");
        var renderer = sorted.AddComponent<SpriteRenderer>();
        sorted.AddComponent<RendererSortingLayer>().SortLayer = 5;
        var sprites = new GameObject("Sprite_Manager").AddComponent<Sprite_Manager>();
        sprites.Number = new Sprite[14];
        for (int i = 0; i < 14; i++)
            sprites.Number[i] = new Sprite { name = "n" + i };

        byTag.SetActive(true);
        UnityEngine.EngineLoop.Step();

        Assert.Equal(new Vector3(11, 22, 0), byTag.transform.position);
        Assert.Equal(new Vector3(100, 100, 0), byObject.transform.position);
        Assert.Equal(5, renderer.sortingOrder);
        // 4096 picks n11, 10002 picks n13 and 3 falls back to n0.
        Assert.Equal("n11", Sprite_Manager.Instance.Get_Number(4096).name);
        Assert.Equal("n13", Sprite_Manager.Instance.Get_Number(10002).name);
        Assert.Equal("n0", Sprite_Manager.Instance.Get_Number(3).name);
    }

    [Fact]
    public void TheScoreJumpShowsForAScoreAndHidesAfterItsAnimation()
    {
        using var game = new TestGame();
        // The daily reward is taken first so its popup does not block the mode button.
        game.Run("click get", "call MainSceneScript.OnSelectClassicMode 1");
        var top = Data_Manager.Instance.m_TopInfo_Classic;
        Assert.False(top.m_ScoreAddJumpingAnim.gameObject.activeSelf);

        top.UpdateScore();
        Assert.True(top.m_ScoreAddJumpingAnim.gameObject.activeSelf);
        // The jump animation ends within one second and hands over to the score label.
        game.Run("wait 1");
        Assert.False(top.m_ScoreAddJumpingAnim.gameObject.activeSelf);
        Assert.True(top.m_ScoreLabel.gameObject.activeSelf);
    }
}
