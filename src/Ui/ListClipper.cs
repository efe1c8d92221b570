/*
 * Wraps ImGui's list clipper so a long list can be walked with foreach, submitting only the rows
 * that are visible.
 */
using Dalamud.Bindings.ImGui;

namespace IxroTra.Ui;

internal sealed class ListClipper : IDisposable
{
    private ImGuiListClipperPtr _clipper;

    public ListClipper(int count)
    {
        _clipper = ImGui.ImGuiListClipper();
        _clipper.Begin(count);
    }

    /// <summary>The indices of the rows to submit this frame, in order.</summary>
    public IEnumerable<int> Rows
    {
        get
        {
            while (_clipper.Step())
                for (var i = _clipper.DisplayStart; i < _clipper.DisplayEnd; i++)
                    yield return i;
        }
    }

    /// <summary>One past the last row of the last visible run.</summary>
    public int DisplayEnd => _clipper.DisplayEnd;

    public void Dispose()
    {
        _clipper.End();
        _clipper.Destroy();
    }
}
