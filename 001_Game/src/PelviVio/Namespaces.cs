// Names the code reaches from namespaces other than their own.

// The JSON family: one declaration of each name serves every caller. JsonElement, JsonArray and
// JsonKeyframe sit in PelviVio, which the nested Serialization namespaces see by name; these aliases
// show the fullest declaration of the other names everywhere. A namespace that declares its own copy
// (PelviVio.Data.Serialization, PelviVio.Core.Data.Serialization) still sees that copy first.
global using Json = PelviVio.Core.Data.Serialization.Json;
global using JsonElement = PelviVio.JsonElement;
global using JsonNull = PelviVio.Core.Data.Serialization.JsonNull;
global using JsonObject = PelviVio.JsonObject;
global using JsonPrimitive = PelviVio.Data.Serialization.JsonPrimitive;

// Namespaces that files import but that hold nothing.
namespace PelviVio.Management { }
namespace PelviVio.Shared.Interfaces { }
namespace Game.Datacontrol { }
namespace MiniJSON { }
