// Stands in for libraries whose namespaces files name in `using` lines but take nothing from:
// Daedalic Dbtool, HOTween, A* Pathfinding, spine-unity.
namespace Daedalic.Dbtool.Client { }
namespace Daedalic.Dbtool.Client.Util { }
namespace Holoville.HOTween { }
namespace Pathfinding { }
namespace Spine.Unity { }
