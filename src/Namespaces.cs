// The project's namespaces that the scripts import and use nothing from.
namespace com.talmemex.global { }
namespace com.talmemex.type { }
namespace com.talmemex.enemy { }
