// Stand-in for outside namespaces the game names only in `using` lines (CP.GDBM, CP.Utils, SimpleJSON,
// GameStateMachine): empty declarations so the names exist.
namespace CP.GDBM { internal class NamespaceMarker { } }
namespace CP.Utils { internal class NamespaceMarker { } }
namespace SimpleJSON { internal class NamespaceMarker { } }
namespace GameStateMachine { internal class NamespaceMarker { } }
