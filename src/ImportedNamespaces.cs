/*
 * Namespaces that files import but that hold no type in this version; declared so those imports
 * resolve.
 */
namespace IxroTra.Models { }

namespace IxroTra.Payloads { }

namespace IxroTra.Config { }

namespace IxroTra.Order { }

namespace IxroTra.Data.Chat { }

namespace IxroTra.Interface.Style { }

namespace IxroTra.Interface.ImGuiSeStringRenderer { }

namespace IxroTra.Services.Abstractions.Time { }
