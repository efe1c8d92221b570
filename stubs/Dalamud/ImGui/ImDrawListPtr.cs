// Stand-in for Dalamud.Bindings.ImGui (the host's ImGui bindings): the window draw list. It draws
// nothing; only the text it is given is written to the frame record, so the host can show it.
using System.Numerics;

namespace Dalamud.Bindings.ImGui;

public readonly unsafe struct ImDrawListPtr
{
    public void AddRectFilled(Vector2 min, Vector2 max, uint col, float rounding = 0f, ImDrawFlags flags = ImDrawFlags.None) { }

    public void AddRectFilledMultiColor(Vector2 min, Vector2 max, uint colUprLeft, uint colUprRight, uint colBotRight, uint colBotLeft) { }

    public void AddRect(Vector2 min, Vector2 max, uint col, float rounding = 0f, ImDrawFlags flags = ImDrawFlags.None, float thickness = 1f) { }

    public void AddLine(Vector2 p1, Vector2 p2, uint col, float thickness = 1f) { }

    public void AddCircle(Vector2 center, float radius, uint col, int numSegments = 0, float thickness = 1f) { }

    public void AddCircleFilled(Vector2 center, float radius, uint col, int numSegments = 0) { }

    public void AddTriangleFilled(Vector2 p1, Vector2 p2, Vector2 p3, uint col) { }

    public void AddConvexPolyFilled(Vector2* points, int numPoints, uint col) { }

    public void AddImage(ImTextureID textureId, Vector2 min, Vector2 max) { }

    public void AddText(Vector2 pos, uint col, ImU8String text) => ImGuiStandIn.RecordDrawText(pos, text.ToString());

    /// <summary>
    /// The font, size, colour and wrap width go unused here, while ImGui would draw the text in
    /// that font and size, wrapped at wrapWidth.
    /// </summary>
    public void AddText(ImFontPtr font, float fontSize, Vector2 pos, uint col, ImU8String text, float wrapWidth = 0f)
        => ImGuiStandIn.RecordDrawText(pos, text.ToString());

    public void PushClipRect(Vector2 clipRectMin, Vector2 clipRectMax, bool intersectWithCurrentClipRect = false) { }

    public void PopClipRect() { }

    public void ChannelsSplit(int count) { }

    public void ChannelsSetCurrent(int n) { }

    public void ChannelsMerge() { }
}
