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

        to.anchoredPosition = from.switchToRectTransform(to);

        Assert.Equal(new Vector2(50, 150), to.anchoredPosition);
        Assert.Equal(from.position, to.position);
    }
}
