// Namespaces named by `using` lines from which nothing is used.
namespace Pathfinding.Serialization.JsonFx { }
namespace Alvanix.CosmosGame { }
namespace LIBUNISWF { }
namespace SpicyPixel.Threading.Yield { }
namespace AssemblyCSharp { }
