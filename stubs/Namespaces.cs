// Stands in for libraries whose namespaces files name in `using` lines but take nothing from:
// Daedalic/Zallelia Dbtool, HOTween, A* Pathfinding, spine-unity.
namespace Daedalic.Dbtool.Client { }
namespace Zallelia.Dbtool.Client.Util { }
namespace Holoville.HOTween { }
namespace Pathfinding { }
namespace Spine.Unity { }
