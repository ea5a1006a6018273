/*
 * Checks small rules through the shared GameTest harness: the experience curve and its inverse,
 * the iterator over inactive behaviours, GlobalUpdater's paced listeners, and how RotateScroll
 * centres its cards. Timing comes from EngineLoop, and the asserted ranges assume about thirty
 * frames a second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CoreRulesTests : GameTest
{
    [Fact]
    public void ExperienceCurveGrowsByTenPercentStepsAndMapsBackToLevels()
    {
        // ExpToLevel is the cost of one level. Level 4 adds 1000 over level 3 and level 5 adds ten
        // percent more, 1100, which is why the fifth check allows two decimals.
        Assert.Equal(0, Constants.ExpToLevel(1));
        Assert.Equal(500, Constants.ExpToLevel(2));
        Assert.Equal(Constants.RAM_DAMAGE_KOEF, Constants.ExpToLevel(3));
        Assert.Equal(Constants.ExpToLevel(3) + 1000, Constants.ExpToLevel(4));
        Assert.Equal(Constants.ExpToLevel(4) + 1100, Constants.ExpToLevel(5), 2);
        // AllExpToLevel(4) is checked as the sum 500 + 3000 + 4000, which holds only if level 3
        // costs 3000. LevelToExp maps a total back to a level and counts an exact threshold such
        // as 500 as reached.
        Assert.Equal(500 + 3000 + 4000, Constants.AllExpToLevel(4));
        Assert.Equal(1, Constants.LevelToExp(0));
        Assert.Equal(2, Constants.LevelToExp(500));
        Assert.Equal(3, Constants.LevelToExp(Constants.AllExpToLevel(3) + 1));
    }

    [Fact]
    public void IteratorHandsOutTheNextInactiveBehaviourAndWrapsAround()
    {
        var items = new List<EmptyBehaviour>();
        for (int i = 0; i < 4; i++) items.Add(new GameObject("item" + i).AddComponent<EmptyBehaviour>());
        var iterator = new ListIteratorBehaivor<EmptyBehaviour>(items);
        items[1].gameObject.SetActive(false);
        items[3].gameObject.SetActive(false);
        // Only items 1 and 3 are inactive, so nextInactive alternates between them and
        // prevInactive walks back. With none inactive, the test expects item 0.
        Assert.Same(items[1], iterator.nextInactive);
        Assert.Same(items[3], iterator.nextInactive);
        Assert.Same(items[1], iterator.nextInactive);
        Assert.Same(items[3], iterator.prevInactive);
        items[1].gameObject.SetActive(true);
        items[3].gameObject.SetActive(true);
        Assert.Same(items[0], iterator.nextInactive);
    }

    [Fact]
    public void GlobalUpdaterTicksEachListenerAtItsPaceUntilItAsksToStop()
    {
        int frames = 0, tenths = 0, seconds = 0;
        GlobalUpdater.AddUpdateListener(() => frames++);
        GlobalUpdater.AddListener(GlobalUpdater.UpdaterType.Seconds100ms, () => tenths++);
        GlobalUpdater.AddListener(GlobalUpdater.UpdaterType.Seconds1000msRealtime, () =>
        {
            // The realtime listener removes itself by throwing ActionDisableExeption on its second
            // tick, so the third second adds nothing.
            if (++seconds == 2) throw new GlobalUpdater.ActionDisableExeption();
        });
        EngineLoop.RunSeconds(3);
        // Three seconds give about 90 frame ticks and 30 tenth-second ticks; the ranges allow for
        // frame boundaries.
        Assert.InRange(frames, 89, 92);
        Assert.InRange(tenths, 28, 31);
        Assert.Equal(2, seconds);
    }

    [Fact]
    public void ACarouselCentresItsChosenCardAndPullsBackADraggedFirstCardOnItsBasePositionAndOneWithoutCardsSaysSo()
    {
        new GameObject("Empty").AddComponent<RotateScroll>();
        EngineLoop.Run(3);
        Assert.Equal(new[] { "Empty.RotateScroll: No active elements" }, Errors);

        var root = new GameObject("Carousel");
        for (int i = 0; i < 3; i++)
            new GameObject("Card" + i).AddComponent<RotateScrollElement>().transform.SetParent(root.transform, false);
        // A component added to an inactive object gets no Awake or OnEnable until SetActive(true),
        // so the parent and BasePosition are set before RotateScroll reads them.
        root.SetActive(false);
        var scroll = root.AddComponent<RotateScroll>();
        (scroll.ScrollElementsParent, scroll.BasePosition) = (root.transform, new Vector3(100, 0, 0));
        root.SetActive(true);
        var first = scroll.CurrentElementTransform;
        // The first card held 20 right of its place is pulled back while the pointer stays down.
        scroll.OnPointerDown(null);
        scroll.OnDrag(new PointerEventData(null) { delta = new Vector2(60, 0) });
        EngineLoop.RunSeconds(10);
        Assert.InRange(first.localPosition.x, 98, 102);
        scroll.OnPointerUp(null);
        scroll.Next();
        EngineLoop.RunSeconds(10);
        Assert.InRange(scroll.CurrentElementTransform.localPosition.x, 98, 102);
        // Only the empty carousel's error may remain; neither settle may log anything.
        Assert.Single(Errors);
    }
}
