/*
 * Holds the text to complete along with the start and end positions it spans. The positions are
 * fixed at construction, but the text is a settable field.
 */
namespace IxroTra.Ui.Components;

internal sealed class AutoCompleteInfo(string toComplete, int startPos, int endPos)
{
    internal int StartPos { get; } = startPos;
    internal int EndPos { get; } = endPos;
    
    internal string ToComplete = toComplete;
}
