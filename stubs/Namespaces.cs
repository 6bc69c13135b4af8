// Stands in for libraries whose namespaces files name in `using` lines but take nothing from
// (a namespace must hold a type to be named): Daedalic/Zallelia Dbtool, HOTween, A* Pathfinding, spine-unity.
namespace Daedalic.Dbtool { internal class Placeholder { } }
namespace Daedalic.Dbtool.Client { internal class Placeholder { } }
namespace Zallelia.Dbtool.Client { internal class Placeholder { } }
namespace Zallelia.Dbtool.Client.Util { internal class Placeholder { } }
namespace Holoville.HOTween { internal class Placeholder { } }
namespace Pathfinding { internal class Placeholder { } }
namespace Spine.Unity { internal class Placeholder { } }
