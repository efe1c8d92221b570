/*
 * Tags chat text as body, sender name or metadata for styling.
 */
namespace IxroTra.Ui.StyleEngine;

/// <summary>Typographic role of a piece of chat text.</summary>
internal enum TypeRole
{
    Body,
    Sender,
    Meta,
}
