namespace IxroTra.Ui.Components;

/// <summary>The slice of a card list that is on screen, and the space the cards outside it stand in for.</summary>
/// <param name="FirstVisible">First card worth laying out, or -1 when none of the list is on screen.</param>
/// <param name="LastVisible">Last card worth laying out, or -1 when none of the list is on screen.</param>
/// <param name="LeadDummyHeight">Height occupied by the cards scrolled above the viewport.</param>
/// <param name="EndDummyHeight">Height occupied by the cards below the viewport.</param>
internal readonly record struct CardClipPlan(int FirstVisible, int LastVisible, float LeadDummyHeight, float EndDummyHeight);

internal static class CardClipPlanner {
    /// <summary>Works out which cards are worth laying out, and how much space to stand in for the rest.</summary>
    /// <param name="heights">Laid-out height of each card, in list order.</param>
    /// <param name="scrollY">Vertical scroll offset, in pixels.</param>
    /// <param name="viewportHeight">Height of the visible region, in pixels.</param>
    internal static CardClipPlan Plan(IReadOnlyList<float> heights, float scrollY, float viewportHeight) {
        var count = heights.Count;
        if (count == 0) {
            return new CardClipPlan(-1, -1, 0f, 0f);
        }

        var top = scrollY;
        var bottom = scrollY + viewportHeight;

        var first = -1;
        var last = -1;
        var before = 0f;
        var after = 0f;

        var cardTop = 0f;
        for (var i = 0; i < count; i++) {
            var cardBottom = cardTop + heights[i];

            if (cardBottom > top && cardTop < bottom) {
                if (first < 0) {
                    first = i;
                }

                last = i;
            } else if (first < 0) {
                before += heights[i];
            } else {
                after += heights[i];
            }

            cardTop = cardBottom;
        }

        return new CardClipPlan(first, last, before, after);
    }
}
