// Namespaces of the maker's libraries that files import but use nothing from.
namespace Tellebex.Core { }
namespace Reactor5.Core { }
namespace Reactor5.Platforms.SSG { }
namespace Reactor5.Library.Storage { }
