/*
 * Marks one part of an auto-translate lookup selector, such as "Item[1-5,col-2]".
 */
namespace IxroTra.Chat;

/// <summary>One part of the bracketed selector of a Completion row's lookup table.</summary>
internal interface ISelectorPart { }
