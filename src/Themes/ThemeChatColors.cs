using System.Collections.Generic;
using IxroTra.Code;

namespace IxroTra.Themes;

// Pre-packed ABGR channel-color table: per ChatType, the color already in the packed shape ImGui expects,
// so chat rendering can look it up without converting a Vector4 per line.
public sealed record ThemeChatColors(IReadOnlyDictionary<ChatType, uint> Channels);
